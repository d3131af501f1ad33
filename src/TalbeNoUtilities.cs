using System;
using UnityEngine;

/// <summary>
/// Static helpers for a four-cowry throw, with each cowry stored as 0 or 1.
/// </summary>
public class TalbeNoUtilities : ScriptableObject
{
    //GET BACK STRING FROM INT ARRAY STRING SENDS BACK IN INT FORMAT
    public static string GetStringOfIntArray(int[] cowryCount)
    {
        string _tempString = string.Empty;

        for (int _count = 0; _count < cowryCount.Length; _count++)
        {
            // Digits are joined with no separator, so only single-digit values round-trip.
            _tempString += cowryCount[_count].ToString();
        }

        return _tempString;
    }

    //GET SPLIT VALUES OF STRING TO INT
    public static int[] GetIntArrayOfString(string cowryCountString)
    {
        // Fixed at four slots. Shorter input leaves trailing zeros, longer input throws, and a
        // non-digit character fails int.Parse.
        int[] _tempArray = new int[4];

        char[] _tempArrayChar = cowryCountString.ToCharArray();
        for (int i = 0; i < _tempArrayChar.Length; i++)
        {
            _tempArray[i] = int.Parse(_tempArrayChar[i].ToString());
        }

        return _tempArray;
    }

    //RETURN COUNT OF 0 or 1 FROM GIVEN INT ARRAY[]
    public static int GetCountOfCowryFromIntArrays(int[] thrownCowry)
    {
        int _tempZeroCount = 0, _tempOneCount = 0;

        for (int _count = 0; _count < thrownCowry.Length; _count++)
        {
            if (thrownCowry[_count] == 0)
                _tempZeroCount++;
            else
                _tempOneCount++;
        }

        // The score is the number of zeros, except that all four ones scores 8. For example,
        // {0,1,0,1} gives 2 and {0,0,0,0} gives 4.
        if (_tempOneCount == 4)
            return 8;

        return _tempZeroCount;
    }

    //GET RANDOM SERIES OF COWRYS (ARRAY OF RANDOM NUMBERS)
    public static int[] GetRandomArrayOfCowry()
    {
        int[] _tempValues = new int[4];

        for (int _count = 0; _count < _tempValues.Length; _count++)
        {
            // The integer upper bound is exclusive, so each value is 0 or 1.
            _tempValues[_count] = UnityEngine.Random.Range(0, 2);
        }

        return _tempValues;
    }

    //SIMILAR SERIES OF NUMBERS BUT FIXING LAST INT VALUE TO 0 (ONLY USED FOR PC) DEBUGGING SIMILAR SERIES EVERYTIME
    public static int[] GetFixedArrayOfCowry()
    {
        int[] _tempValues = new int[4];

        for (int _count = 0; _count < _tempValues.Length - 1; _count++)
        {
            _tempValues[_count] = UnityEngine.Random.Range(0, 2);
        }

        // With the last value pinned to 0, the all-ones score of 8 never comes up.
        _tempValues[3] = 0;

        return _tempValues;
    }
}
