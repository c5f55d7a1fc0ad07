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
  /// BoxTypes enumeration.
  /// </summary>
  public enum BoxTypes : int
  {
    /// <summary>
    /// BoxTypes.None.
    /// </summary>
    None = -1,

    /// <summary>
    /// BoxTypes.VTX_V25_II.
    /// </summary>
    VTX_V25_II = 0,

    /// <summary>
    /// BoxTypes.VTX_V25_II_CS.
    /// </summary>
    VTX_V25_II_CS,

    /// <summary>
    /// BoxTypes.VTX_A12.
    /// </summary>
    VTX_A12,

    /// <summary>
    /// BoxTypes.VTX_V20.
    /// </summary>
    VTX_V20,

    /// <summary>
    /// BoxTypes.VTX_S28.
    /// </summary>
    VTX_S28,

    /// <summary>
    /// BoxTypes.VTX_S25.
    /// </summary>
    VTX_S25,

    /// <summary>
    /// BoxTypes.VTX_G28.
    /// </summary>
    VTX_G28,

    /// <summary>
    /// BoxTypes.VTX_A12W.
    /// </summary>
    VTX_A12W,

    /// <summary>
    /// BoxTypes.VTX_V20BA.
    /// </summary>
    VTX_V20BA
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

  /// <summary>
  /// DataUnits enumeration.
  /// </summary>
  public enum DataUnits : int
  {
    /// <summary>
    /// Imperial units.
    /// </summary>
    FT_LB = 1,

    /// <summary>
    /// Metric units.
    /// </summary>
    M_KG
  };

  /// <summary>
  /// Rigging for box.
  /// </summary>
  public enum Rigging : int
  {
    /// <summary>
    /// No_Frame interface.
    /// </summary>
    No_Frame = 1,

    /// <summary>
    /// Adapter Frame (AF) rigging.
    /// </summary>
    AF,

    /// <summary>
    /// Splay Frame (SF) rigging.
    /// </summary>
    SF,

    /// <summary>
    /// VTX_V25_AF_I interface.
    /// </summary>
    VTX_V25_AF_I,

    /// <summary>
    /// VTX_V25_AF interface.
    /// </summary>
    VTX_V25_AF,

    /// <summary>
    /// VTX_V25_AF_EXT_FRONT interface.
    /// </summary>
    VTX_V25_AF_EXT_FRONT,

    /// <summary>
    /// VTX_V25_AF_EXT_REAR interface.
    /// </summary>
    VTX_V25_AF_EXT_REAR,

    /// <summary>
    /// VTX_V25_AF_2_EXT_FRONT interface.
    /// </summary>
    VTX_V25_AF_2_EXT_FRONT,

    /// <summary>
    /// VTX_V25_AF_2_EXT_REAR interface.
    /// </summary>
    VTX_V25_AF_2_EXT_REAR,

    /// <summary>
    /// VTX_V25_AF_EXT_FRONT_REAR interface.
    /// </summary>
    VTX_V25_AF_EXT_FRONT_REAR,

    /// <summary>
    /// VTX_V20_AF interface.
    /// </summary>
    VTX_V20_AF,

    /// <summary>
    /// VTX_V20_AF_EXT_FRONT interface.
    /// </summary>
    VTX_V20_AF_EXT_FRONT,

    /// <summary>
    /// VTX_V20_AF_EXT_REAR interface.
    /// </summary>
    VTX_V20_AF_EXT_REAR,

    /// <summary>
    /// VTX_V20_AF_2_EXT_FRONT interface.
    /// </summary>
    VTX_V20_AF_2_EXT_FRONT,

    /// <summary>
    /// VTX_V20_AF_2_EXT_REAR interface.
    /// </summary>
    VTX_V20_AF_2_EXT_REAR,

    /// <summary>
    /// VTX_V20_FT interface.
    /// </summary>
    VTX_V20_FT,

    /// <summary>
    /// VTX_V20_FT_EXT_FRONT interface.
    /// </summary>
    VTX_V20_FT_EXT_FRONT,

    /// <summary>
    /// VTX_V20_FT_EXT_REAR interface.
    /// </summary>
    VTX_V20_FT_EXT_REAR,

    /// <summary>
    /// VTX_V20_FT_2_EXT_FRONT interface.
    /// </summary>
    VTX_V20_FT_2_EXT_FRONT,

    /// <summary>
    /// VTX_V20_FT_2_EXT_REAR interface.
    /// </summary>
    VTX_V20_FT_2_EXT_REAR,

    /// <summary>
    /// VTX_V20_PB interface.
    /// </summary>
    VTX_V20_PB,

    /// <summary>
    /// VTX_V20_PB_EB interface.
    /// </summary>
    VTX_V20_PB_EB,

    /// <summary>
    /// VTX_V25_PB interface.
    /// </summary>
    VTX_V25_PB,

    /// <summary>
    /// VTX_V25_PB_AF interface.
    /// </summary>
    VTX_V25_PB_AF,

    /// <summary>
    /// VTX_V25_PB_EB interface.
    /// </summary>
    VTX_V25_PB_EB,

    /// <summary>
    /// VTX_V20_DF interface.
    /// </summary>
    VTX_V20_DF,

    /// <summary>
    /// VTX_V20_DF_EB interface.
    /// </summary>
    VTX_V20_DF_EB,

    /// <summary>
    /// VTX_A12_EXT_FRONT interface.
    /// </summary>
    VTX_A12_EXT_FRONT,

    /// <summary>
    /// VTX_A12_EXT_REAR interface.
    /// </summary>
    VTX_A12_EXT_REAR,

    /// <summary>
    /// VTX_A12_AF_REVERSE interface.
    /// </summary>
    VTX_A12_AF_REVERSE,

    /// <summary>
    /// VTX_A12_SB interface.
    /// </summary>
    VTX_A12_SB,

    /// <summary>
    /// VTX_A12_VT_GS interface.
    /// </summary>
    VTX_A12_VT_GS
  };
}
