/*
 * Declares a pair of methods that exchange an object's state with a SaveData Game record.
 */
using static SaveData;

internal interface ISaveable_Game
{
    public void CollectSaveData(Game saveData);
    public void SpredSaveData(Game saveData);
}
