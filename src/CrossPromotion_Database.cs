/*
 * Shared asset holding the cross-promotion URLs, this game's id and the runtime percentage.
 */
using UnityEngine;

public class CrossPromotion_Database : ScriptableObject
{
    public int percentage;
    public int gameID;
    public string jsonRawURL = string.Empty;
    public string jsonConstantsRawURL = string.Empty;
    public string gameReferer = string.Empty;

}
