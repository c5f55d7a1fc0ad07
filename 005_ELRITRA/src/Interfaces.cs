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
  /// BOX structure definition.
  /// </summary>
  public struct Box
  {
    /// <summary>
    /// SA.
    /// </summary>
    public float SA;

    /// <summary>
    /// Inclination_angle.
    /// </summary>
    public float Inclination_angle;

    /// <summary>
    /// Actual_pointing_angle.
    /// </summary>
    public float Actual_pointing_angle;

    /// <summary>
    /// X_top_of_box.
    /// </summary>
    public float X_top_of_box;

    /// <summary>
    /// Y_top_of_box.
    /// </summary>
    public float Y_top_of_box;

    /// <summary>
    /// X_bottom_of_box.
    /// </summary>
    public float X_bottom_of_box;

    /// <summary>
    /// Y_bottom_of_box.
    /// </summary>
    public float Y_bottom_of_box;

    /// <summary>
    /// X_center_point.
    /// </summary>
    public float X_center_point;

    /// <summary>
    /// Y_center_point.
    /// </summary>
    public float Y_center_point;

    /// <summary>
    /// X_top_of_aperture.
    /// </summary>
    public float X_top_of_aperture;

    /// <summary>
    /// Y_top_of_aperture.
    /// </summary>
    public float Y_top_of_aperture;

    /// <summary>
    /// X_bottom_of_aperture.
    /// </summary>
    public float X_bottom_of_aperture;

    /// <summary>
    /// Y_bottom_of_aperture.
    /// </summary>
    public float Y_bottom_of_aperture;
  }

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
