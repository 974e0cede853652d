/*
 * Animates the integer shown in a UI Text toward a new value over about half a second. Add and
 * Remove start from the number displayed (from the running animation's target while one runs), set
 * a target, and reset progress. Update then interpolates toward the target each frame, rounding up.
 * Change writes a value at once, with no animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AnimTextValueChange : MonoBehaviour
{
    [System.NonSerialized] public Text valueText;
    int _buffer;
    int _valueBeforeChange;
    int _targetValue;
    float _timeToLerp;
    float _speed;

    private void Start()
    {
        _buffer = 0;
        valueText = GetComponent<Text>();

        _speed = 2f;
    }

    private void Update()
    {
        // The animation runs only while _buffer is positive, so Add(0) or a negative amount never
        // changes the text; at speed 2, progress reaches 1 after 0.5 s.
        if (_buffer > 0)
        {
            _timeToLerp += Time.deltaTime * _speed;
            _timeToLerp = Mathf.Clamp01(_timeToLerp);
            float result = Mathf.Lerp(_valueBeforeChange, _targetValue, _timeToLerp);
            int convertResult = Mathf.CeilToInt(result);
            valueText.text = convertResult.ToString();
            if (_timeToLerp >= 1)
            {
                _buffer = 0;
                _timeToLerp = 0;
            }
        }

    }

    public void Add(int val)
    {
        _valueBeforeChange = _buffer > 0 ? _targetValue : valueText.text.ParseSpaceString();
        _buffer = val;
        _targetValue = _valueBeforeChange + _buffer;
        _timeToLerp = 0;
    }

    public void Change(int val)
    {
        valueText.text = val.ToString();
    }

    public void Remove(int val)
    {
        _valueBeforeChange = _buffer > 0 ? _targetValue : valueText.text.ParseSpaceString();
        _buffer = val;
        // The target stops at zero: with 3 shown, Remove(5) animates toward 0.
        _targetValue = Mathf.Max(0, _valueBeforeChange - _buffer);
        _timeToLerp = 0;
    }
}
