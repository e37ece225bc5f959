using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Loot that starts the creature's data actions on pickup and stays gone once the creature has
  /// been caught.
  /// </summary>
  public class AnimythLoot : Loot
  {
    #region Fields

    public AnimythData Data;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the loot's loot type
    /// </summary>
    public override ELootType LootType
    {
      get { return ELootType.Animyth; }
    }

    #endregion

    #region MonoBehaviour methods

    /// <summary>
    /// Called when start is called by unity before the first update
    /// </summary>
    protected override void Start()
    {
      base.Start();

      // If animyth has already been caught, remove its object when loading the scene
      if (GameDataManager.Singleton.HasCaughtAnimyth(Data.ID))
      {
        // This check runs in Start, not Awake, because the caught state lives in GameDataManager.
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
      for (int i = 0; i < Data.Actions.Length; i++)
      {
        // Each action is created for the looter who triggered this loot event.
        IAbstractAction abstractAction = Data.Actions[i].CreateAction(e.Looter);

        abstractAction.Start();

        // Deactivating inside the loop runs once per action; it still runs when Actions is empty.
        this.gameObject.SetActive(false);
      }
    }

    #endregion
  }
}
