/*
 * Serializable pair of an image url and its frame color text.
 */
using System;

[Serializable]
public class CrossPromotion_Image
{
    public string url;
    public string frameColor;
}
