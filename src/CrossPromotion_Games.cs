/*
 * Serializable holder for an array of CrossPromotion_Game entries.
 */
using System;

[Serializable]
public class CrossPromotion_Games
{
    public CrossPromotion_Game[] games;
}
