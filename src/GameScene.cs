using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Scene singleton whose callbacks are all empty.
  /// </summary>
  public class GameScene : UnitySingleton<GameScene>
  {
    #region MonoBehaviour methods

    /// <summary>
    /// Called on game object awake is called
    /// </summary>
    public override void AwakeImpl()
    {
    }

    /// <summary>
    /// Unity's callback called on start method
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// Unity's callback called on frame update
    /// </summary>
    private void Update()
    {
    }

    #endregion
  }
}
