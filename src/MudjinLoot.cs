using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Collectible whose chapter and index come from its object name.
  /// </summary>
  public class MudjinLoot : Loot
  {
    #region Fields

    public GameObject Body;
    public ParticleSystemController LootFX;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the loot's loot type
    /// </summary>
    public override ELootType LootType
    {
      get { return ELootType.Mudjin; }
    }

    /// <summary>
    /// Gets the chapter
    /// </summary>
    public int Chapter
    {
      // Reads the single digit after the first underscore, for example name "Mudjin_3_12" gives
      // chapter 3; two-digit chapters do not fit and non-digits throw.
      get { return int.Parse(this.name.Substring(this.name.IndexOf("_") + 1, 1)); }
    }

    /// <summary>
    /// Gets the index
    /// </summary>
    public int Index
    {
      // Reads everything after the last underscore, for example "Mudjin_3_12" gives index 12.
      get { return int.Parse(this.name.Substring(this.name.LastIndexOf("_") + 1)); }
    }

    #endregion

    #region MonoBehaviour methods

    /// <summary>
    /// Called on game object awake is called
    /// </summary>
    protected override void Awake()
    {
      // Done in Awake so an already collected mudjin is destroyed before it runs.
      base.Awake();

      // If mudjin has already been recovered, remove its object when loading the scene
      if (GameDataManager.Singleton.HasCaughtMudjin(Chapter, Index))
      {
        Destroy(this.gameObject);
      }
    }

    #endregion

    #region Loot overriden methods

    /// <summary>
    /// Called when the loot has been looted
    /// </summary>
    /// <param name="e">The loot event</param>
    protected override void Looted(LootEvent e)
    {
      Body.SetActive(false);

      // The object is deactivated only once the effect has finished, so the effect is not cut
      // short.
      LootFX.Disabled += OnLootFXDisabled;
      LootFX.gameObject.SetActive(true);

      // Register the value change
      MudjinCountChangeAction mudjinCountChangeAction = new MudjinCountChangeAction
      {
        Modifier = 1,
        Chapter = Chapter,
        Operation = EOperationType.Add
      };

      mudjinCountChangeAction.Start();
    }

    #endregion

    #region Event methods

    /// <summary>
    /// Called when loot fx is disabled
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void OnLootFXDisabled(object sender, System.EventArgs e)
    {
      this.gameObject.SetActive(false);
    }

    #endregion
  }
}
