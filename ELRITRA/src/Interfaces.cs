namespace ELRITRA
{
  /// <summary>
  /// AdapterFrame enumeration.
  /// </summary>
  public enum AdapterFrame : int
  {
    /// <summary>
    /// No adapter frame selected.
    /// </summary>
    None = -1,

    /// <summary>
    /// Null adapter frame.
    /// </summary>
    Null = 0,

    /// <summary>
    /// V20 DF adapter frame.
    /// </summary>
    V20_DF = 1
  };

  /// <summary>
  /// CS_EdgeType structure for creating Cabinet Elements.
  /// </summary>
  unsafe internal struct CS_EdgeType
  {
    /// <summary>
    /// Point for creating the Cabinet Element.
    /// </summary>
    public fixed int Pnt[2];
  }

  /// <summary>
  /// CS_VertexType structure for creating Cabinet Elements.
  /// </summary>
  unsafe internal struct CS_VertexType
  {
    /// <summary>
    /// Point for creating the Cabinet Element.
    /// </summary>
    public fixed float loc[3];
  }
}
