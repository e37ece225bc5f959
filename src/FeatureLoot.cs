using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Loot that changes one feature of the looter by Modifier using Operation, for example adding 10
  /// life points.
  /// </summary>
  public class FeatureLoot : Loot
  {
    #region Fields

    public EFeatureType Feature = EFeatureType.LifePoints;

    public EOperationType Operation;

    public int Modifier = 10;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the loot's loot type
    /// </summary>
    public override ELootType LootType
    {
      get { return ELootType.Feature; }
    }

    #endregion

    #region Loot overriden methods

    /// <summary>
    /// Called when the loot has been looted
    /// </summary>
    /// <param name="e">The loot event</param>
    protected override void Looted(LootEvent e)
    {
      // Source and Reason let the handlers of this change tell that it came from a loot.
      FeatureChangeAction action = new FeatureChangeAction(e.Looter)
      {
        FeatureType = Feature,
        BaseModifier = Modifier,
        Operation = Operation,
        Source = this,
        Reason = EFeatureChangeReason.Loot
      };

      action.Start();

      this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The loot vanish animation has ended
    /// </summary>
    void OnVanishAnimationEnded()
    {
    }

    #endregion
  }
}
