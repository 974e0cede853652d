using UnityEngine;
using System;

[Serializable]
public class SoundFX : Sound
{
    //Se alguem algum dia precisar mostrar um FX. Tem so colocar o nome aqui
    public SoundManager.FXSound track;
    
}
