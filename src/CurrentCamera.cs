/*
 * Names the camera that shows the game. Put on that camera, it registers itself at Awake;
 * without one, Camera is the scene's main camera.
 */
using UnityEngine;

public class CurrentCamera : MonoBehaviour
{
    private static UnityEngine.Camera _camera;

    public static UnityEngine.Camera Camera
    {
        get { return _camera != null ? _camera : UnityEngine.Camera.main; }
    }

    private void Awake()
    {
        _camera = GetComponent<UnityEngine.Camera>();
    }
}
