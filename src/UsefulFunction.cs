/*
 * Static helpers: mapping world positions onto a centered UI canvas, uniform and weighted random
 * integer picks built on UnityEngine.Random, list shuffling, number-to-text formatting, and a
 * DateTime string round trip. Each method works only from its arguments plus Camera.main or the
 * Unity random state, and keeps no data between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class UsefulFunction
{
    /// <summary>
    /// Scales the 0 to 1 viewport point by the reference resolution and then shifts it by half, so
    /// the screen center maps to (0,0). With 1920x1080, viewport (1,1) gives (960,540). A camera
    /// tagged MainCamera must exist.
    /// </summary>
    public static Vector2 WorldPosToCanvasPos(Vector3 _worldPos, Vector2 _referenceResolution)
    {
        Vector2 _viewPortPos = (Vector2)Camera.main.WorldToViewportPoint(_worldPos);

        return new Vector2((_viewPortPos.x * _referenceResolution.x) - (_referenceResolution.x * 0.5f),
            (_viewPortPos.y * _referenceResolution.y) - (_referenceResolution.y * 0.5f));
    }
    
    /// <summary>
    /// Returns a value from _min to _max inclusive; with 2 and 4 the list is [2,3,4]. The shuffle
    /// does not change the uniform odds of the final pick. _max must be at least _min so that the
    /// list has an entry.
    /// </summary>
    public static int RandomInt(int _min, int _max)
    {
        List<int> _allSelectionList = new List<int>();
        
        for (int i = 0; i < _max - _min + 1; i ++)
        {
            _allSelectionList.Add(i + _min);
        }

        List<int> _selectedList = new List<int>();

        //Randomize serial no
        while (_allSelectionList.Count > 0)
        {
            int _r = Random.Range(0, _allSelectionList.Count);

            _selectedList.Add(_allSelectionList[_r]);
            _allSelectionList.RemoveAt(_r);
        }

        int _result = Random.Range(0, _selectedList.Count);

        return _selectedList[_result];
    }

    /// <summary>
    /// Shuffles values and weights together, then rolls a number in [0, total) and walks the
    /// running sum of weights. With weights 1 and 3 kept in that order, roll 0 picks the first
    /// value and rolls 1 to 3 pick the second. A total weight of 0 returns 0. _weight needs at
    /// least as many entries as _intList.
    /// </summary>
    public static int RandomInt(int[] _intList, int[] _weight)
    {
        List<int> _localIntList = new List<int>(_intList);
        List<int> _localWeightList = new List<int>(_weight);
        List<int> _unselectedIntList = new List<int>();
        List<int> _unselectedWeightList = new List<int>();

        while (_localIntList.Count > 0)
        {
            int _r = Random.Range(0, _localIntList.Count);

            _unselectedIntList.Add(_localIntList[_r]);
            _unselectedWeightList.Add(_localWeightList[_r]);

            _localIntList.RemoveAt(_r);
            _localWeightList.RemoveAt(_r);
        }

        int _totalWeight = 0;

        foreach (var _w in _unselectedWeightList)
        {
            _totalWeight += _w;
        }

        int _selectedWeight = Random.Range(0, _totalWeight);

        int _tempTotalW = 0;

        for (int i = 0; i < _unselectedIntList.Count; i ++)
        {
            _tempTotalW += _unselectedWeightList[i];

            if (_selectedWeight < _tempTotalW)
            {
                return _unselectedIntList[i];
            }
        }
        
        return 0;
    }

    /// <summary>
    /// Same weighted pick as the array overload, taking lists instead.
    /// </summary>
    public static int RandomInt(List<int> _intList, List<int> _weight)
    {
        List<int> _localIntList = new List<int>(_intList);
        List<int> _localWeightList = new List<int>(_weight);
        List<int> _unselectedIntList = new List<int>();
        List<int> _unselectedWeightList = new List<int>();

        while (_localIntList.Count > 0)
        {
            int _r = Random.Range(0, _localIntList.Count);

            _unselectedIntList.Add(_localIntList[_r]);
            _unselectedWeightList.Add(_localWeightList[_r]);

            _localIntList.RemoveAt(_r);
            _localWeightList.RemoveAt(_r);
        }

        int _totalWeight = 0;

        foreach (var _w in _unselectedWeightList)
        {
            _totalWeight += _w;
        }

        int _selectedWeight = Random.Range(0, _totalWeight);

        int _tempTotalW = 0;

        for (int i = 0; i < _unselectedIntList.Count; i++)
        {
            _tempTotalW += _unselectedWeightList[i];

            if (_selectedWeight < _tempTotalW)
            {
                return _unselectedIntList[i];
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns a new shuffled list built by drawing entries without replacement, and leaves the
    /// input list unchanged.
    /// </summary>
    public static List<T> shuffleList<T>(List<T> list) 
    {
        List<T> _temp = new List<T>(list);
        List<T> r = new List<T>();
        while (_temp.Count > 0) 
        {
            int rand = Random.Range(0, _temp.Count);
            r.Add(_temp[rand]);
            _temp.RemoveAt(rand);
        }
        return r;
    }

    /// <summary>
    /// Whole numbers print with no decimals and others use _floatingPoint, so 3.0 gives "3" and 2.5
    /// with "f1" gives "2.5".
    /// </summary>
    public static string FloatToString(float _value, string _floatingPoint)
    {
        int _intValue = (int)_value;
        float _floatValue = _value - _intValue;

        if (_floatValue == 0)
        {
            return _value.ToString("f0");
        }
        else
        {
            return _value.ToString(_floatingPoint);
        }
    }

    /// <summary>
    /// Zero becomes an empty string rather than "0", and 5 with prefix "+" gives "+5".
    /// </summary>
    public static string IntToString(int _value, string _prefix = "")
    {
        return (_value == 0) ? (string.Empty) : (_prefix + _value.ToString());
    }

    /// <summary>
    /// Converts to UTC first, then writes the 64-bit ToBinary value as decimal text.
    /// DateTimeFromString parses that text back into a UTC DateTime, so the pair round-trips the
    /// same instant.
    /// </summary>
    public static string DateTimeToString(System.DateTime _time)
    {
        return _time.ToUniversalTime().ToBinary().ToString();
    }

    public static System.DateTime DateTimeFromString(string _time)
    {
        return System.DateTime.FromBinary(System.Convert.ToInt64(_time));
    }
}
