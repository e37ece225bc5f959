namespace Pankapu
{
  /// <summary>
  /// Falling block that disappears at its end point so its pool can reuse it.
  /// </summary>
  public class MovingBlock : MovingObstacle
  {
    #region MovingObstacle overriden methods

    /// <summary>
    /// Called when the object has reached its end position
    /// </summary>
    protected override void End()
    {
      gameObject.SetActive(false);
    }

    #endregion
  }
}
