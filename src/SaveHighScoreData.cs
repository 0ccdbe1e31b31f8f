/*
 * Holds a best combo count and a best score as public fields.
 */
using UnityEngine;






public class SaveHighScoreData
{
    public int mBestCombo;
    public int mBestScore;
}
