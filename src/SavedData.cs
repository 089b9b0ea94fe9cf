/*
 * Defines the saved player data. Inventory types are keyed by category. The SavedData record holds
 * achievement state, inventory counts, chosen skin names, streak data and the vibration flag. The
 * controller subclass binds the toolkit's saved-data controller to this record and adds no initial
 * values.
 */
using System;
using OHM.UnityToolkit.Achievements;
using OHM.UnityToolkit.Inventory;
using UnityEngine;

[Serializable]
public class SavedDataTUType : TUTypeStrId<SavedDataTUCategory>
{
	public SavedDataTUType(SavedDataTUCategory category, string id = "") : base(category, id) { }

	public static SavedDataTUType CURRENCY = new SavedDataTUType(SavedDataTUCategory.CURRENCY);
	public static SavedDataTUType BEST_SCORE_DEFAULT = new SavedDataTUType(SavedDataTUCategory.BEST_SCORE_DEFAULT);
	public static SavedDataTUType NO_AD = new SavedDataTUType(SavedDataTUCategory.NO_AD);
	/// <summary>
	/// The player level is an inventory count under the PLAYER_LEVEL category, read and written
	/// elsewhere through LEVEL_IDX.
	/// </summary>
	public static SavedDataTUType LEVEL_IDX = new SavedDataTUType(SavedDataTUCategory.PLAYER_LEVEL);
}

[Serializable]
public class SavedDataTU : TransactionUnit<SavedDataTUType>
{
	public SavedDataTU(SavedDataTUCategory cat, string id, int count) : base(new SavedDataTUType(cat, id), count) { }

	public SavedDataTU(SavedDataTUType type, int count) : base(type, count) { }
}

[Serializable] public class SavedDataTUList : TransactionUnitList<SavedDataTU> { }

[Serializable] public class SavedDataInventory : Inventory<SavedDataTUType> { }

[Serializable]
public class SavedData
{
    [SerializeField]
    public AchievementsData achievements;

    [SerializeField]
    public SavedDataInventory inventory = new SavedDataInventory();

    [SerializeField]
    public string canonSkin;

    [SerializeField]
    public string ambianceSkin;

    [SerializeField]
    public ConsecutiveDaysOfPlayData consecutiveDays;

    /// <summary>
    /// The initializer sets this to true, so vibration is on unless saved data says otherwise.
    /// </summary>
    [SerializeField]
    public bool vibrationEnabled = true;
}

public class SavedDataController : OHM.UnityToolkit.SavedDataController<SavedData>
{
    protected override void FillInitialData(SavedData initialData)
    {
    }
}
