/*
 * Holds one popup's text, color type name, position and card ID, all set by the constructor.
 */
using System;
using UnityEngine;

class FloaterData
{
    public FloaterData(string floaterText, string floaterColorType, Vector3 floaterPos, int cardID)
    {
        text = floaterText;
        colorType = floaterColorType;
        position = floaterPos;
        ID = cardID;
    }

    public String text;
    public String colorType;
    public Vector3 position;
    public int ID;
}
