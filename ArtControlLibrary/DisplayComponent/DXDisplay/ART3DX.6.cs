/*
 * Supports the ART3DX Direct3D view with frustum-filtered entity enumeration, a plain cut-order
 * record, Direct3D device and settings enumeration records, an absolute X/Y grid renderer and a
 * display-mode comparer. DisplayGrid hooks into the control's events when it is constructed. A
 * RefreshModules event must arrive first to create the grid's vertex buffers. Until then
 * RenderGrid draws nothing. RegenerateGrid rebuilds the line list only when the grid size or grid
 * colour has changed since the last rebuild. DeviceSettingsEnum can point back to its owning
 * DeviceEnum and AdapterEnum once those links are assigned.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
  using ArtControlLibrary.DisplayComponent.VertexHandlers;
  using ArtDataSet;
  using Microsoft.DirectX;
  using Microsoft.DirectX.Direct3D;
  using SettingsData;
  using System;
  using System.Collections.Generic;

  public partial class ART3DX : System.Windows.Forms.UserControl
  {
    #region private concrete methods
    /// <summary>
    /// Enumerates the entities that intersect the current view frustum.
    /// </summary>
    private IEnumerable<Entity> EntitiesInFrustum()
    {
      // The entity collection is copied into a new list on every enumeration, and nothing runs
      // until the caller starts iterating.
      foreach (Entity entity in FrustrumSelector.EntitiesIntersectingFrustrum(FrustumStart, FrustumEnd, this, new List<Entity>(fy.Entities)))
      {
        yield return entity;
      }
    }

    /// <summary>
    /// Enumerates the entities on the given sheet that intersect the current view frustum.
    /// </summary>
    private IEnumerable<Entity> EntitiesInFrustum(Int32 sheetNumber)
    {
      foreach (Entity entity in FrustrumSelector.EntitiesIntersectingFrustrum(FrustumStart, FrustumEnd, this, new List<Entity>(fy.Entities)))
      {
        // Entities on other sheets are skipped after the frustum test, so the full intersection
        // test still runs for every entity.
        if (entity.SheetNumber != sheetNumber)
          continue;

        yield return entity;
      }
    }
    #endregion
  };
  
  #region CutOrderData
  
  public class CutOrderData
  {
    private Double m_X;
    private Double m_Y;
    private Double m_Z;
    private String m_Layer = String.Empty;
    /// <summary>
    /// Worksheet defaults to 1 and the layer defaults to empty, so a record built with the
    /// parameterless constructor still has usable values.
    /// </summary>
    private Int32 m_WorkSheet = 1;
    private Int32 m_CutOrderIndex;
    private Boolean m_IsCleanupPass;
    private System.Drawing.Color m_TextColour = Globals.ColorExternalShape;

    public CutOrderData()
    {
    }

    /// <summary>
    /// IsCleanupPass is not set here and stays false.
    /// </summary>
    public CutOrderData(String layer, Int32 sheet, Double x, Double y, Double z, Int32 orderIndex, System.Drawing.Color colour)
    {
      m_Layer = layer;
      m_WorkSheet = sheet;
      m_X = x;
      m_Y = y;
      m_Z = z;
      m_CutOrderIndex = orderIndex;
      m_TextColour = colour;
    }

    public String Layer
    {
      get {
        return m_Layer;
      }
      set {
        m_Layer = value;
      }
    }

    public Int32 WorkSheet
    {
      get {
        return m_WorkSheet;
      }
      set {
        m_WorkSheet = value;
      }
    }

    public Double X
    {
      get {
        return m_X;
      }
      set {
        m_X = value;
      }
    }

    public Double Y {
      get {
        return m_Y;
      }
      set {
        m_Y = value;
      }
    }

    public Double Z 
    {
      get {
        return m_Z;
      }
      set {
        m_Z = value;
      }
    }

    public Int32 CutOrderIndex
    {
      get {
        return m_CutOrderIndex;
      }
      set {
        m_CutOrderIndex = value;
      }
    }

    public System.Drawing.Color TextColour
    {
      get {
        return m_TextColour;
      }
      set {
        m_TextColour = value;
      }
    }

    public Boolean IsCleanupPass
    {
      get {
        return m_IsCleanupPass;
      }
      set {
        m_IsCleanupPass = value;
      }
    }
  }
  #endregion

  #region DeviceEnum
  
  /// <summary>
  /// Enumerates available Direct3D devices.
  /// </summary>
  public class DeviceEnum
  {
    public UInt32 AdapterOrdinal;
    public DeviceType DeviceType;
    public Caps Capabilities;

    public List<DeviceSettingsEnum> SettingsList;

    public DeviceEnum()
    {
      // The list starts empty so callers can add settings combos without a null check.
      SettingsList = new List<DeviceSettingsEnum>();
    }
  }
  #endregion

  #region DeviceSettingsEnum
  
  /// <summary>
  ///  Enumerates available device settings. A combination of adapter format, back buffer format,
  ///  and windowed/fullscreen, define a unique device settings combo.
  /// </summary>
  public class DeviceSettingsEnum
  {
    public UInt32 AdapterOrdinal;
    public DeviceType DeviceType;
    public Format AdapterFormat;
    public Format BackBufferFormat;
    public Boolean IsWindowed;

    public List<DepthFormat> DepthStencilFormatList;
    public List<MultiSampleType> MultiSampleTypeList;
    public List<Int32> MultiSampleQualityList;
    public List<PresentInterval> PresentIntervalList;
    public List<CreateFlags> VertexProcessingTypeList;

    public AdapterEnum AdapterInformation;
    public DeviceEnum DeviceInformation;

    public DeviceSettingsEnum()
    {
      // Every option list starts empty, while the two back references stay null until the caller
      // links them.
      DepthStencilFormatList = new List<DepthFormat>();
      MultiSampleTypeList = new List<MultiSampleType>();
      MultiSampleQualityList = new List<Int32>();
      PresentIntervalList = new List<PresentInterval>();
      VertexProcessingTypeList = new List<CreateFlags>();

      AdapterInformation = null;
      DeviceInformation = null;
    }
  }
  #endregion

  #region DisplayGrid
  /// <summary>
  /// Class used for rendering the absolute grid lines on the X, Y plane.
  /// </summary>
  public class DisplayGrid
  {
    #region Members
    /// <summary>
    /// Starts at 50 and is replaced by an aspect-based even count on each rebuild. RenderGrid also
    /// uses it as its width threshold.
    /// </summary>
    private Int32 m_ColumnCount = 50;
    private Single m_GridSizeX = Math.Max(0.001f, Globals.GridSizeX);
    private Single m_GridSizeY = Math.Max(0.001f, Globals.GridSizeY);
    /// <summary>
    /// These cache fields start at zero, while the grid sizes are clamped above zero, so the first
    /// RegenerateGrid call always builds the lines.
    /// </summary>
    private Single m_LastGridSizeX;
    private Single m_LastGridSizeY;
    private System.Drawing.Color m_LastColour;
    private ART3DX m_Display;
    private VertexBufferDictionary m_VertexBuffers;

    #endregion

    public DisplayGrid(ART3DX ART3Dx)
    {
      m_Display = ART3Dx;
      // Subscribing here ties the grid's lifetime to the control, and drawing happens in the
      // bottom render pass.
      m_Display.RenderModulesBottom += new RenderModuleEventHandler(RenderGrid);
      m_Display.RefreshModules += new RefreshModuleEventHandler(RegenerateGrid);
    }

    /// <summary>
    /// Return if the grid lines should be shown or not.
    /// </summary>
    private Boolean GridLinesShown()
    {
      return Globals.ShowGrid;
    }

    public void RenderGrid(object sender, RenderModuleEventArgs e)
    {
      // The grid draws only when buffers exist, the grid is enabled and the camera direction has Z
      // above 0.999 with X and Y below 0.001.
      if (m_Display.m_pDevice != null && m_VertexBuffers != null && GridLinesShown() && m_Display.m_CurrentView.CameraDirection.X < 0.001 && m_Display.m_CurrentView.CameraDirection.Y < 0.001 && m_Display.m_CurrentView.CameraDirection.Z > .999)
      {
        // When the view-height to grid-spacing ratio exceeds 50, or the width ratio exceeds the
        // column count, the grid is skipped rather than drawn too dense.
        Single pixelHeight = m_Display.DisplayRectangle.Height * m_Display.m_CurrentView.SelRectLineScaleFactor / Globals.GridSizeY;
        if (pixelHeight > 50)
          return;

        Single pixelWidth = m_Display.DisplayRectangle.Width * m_Display.m_CurrentView.SelRectLineScaleFactor / Globals.GridSizeX;
        if (pixelWidth > m_ColumnCount)
          return;

        // Snapping the camera position to a grid multiple makes the finite grid follow the camera
        // while lines stay on absolute positions. For example, camera X 12.3 with size 5 gives
        // floor(14.8/5)*5 = 10.
        float translateWidth = (float)NearestMultiple(m_Display.m_CurrentView.CameraPosition.X, m_GridSizeX);
        float translateHeight = (float)NearestMultiple(m_Display.m_CurrentView.CameraPosition.Y, m_GridSizeY);

        Matrix world = m_Display.WorldMatrix;
        world *= Matrix.Translation(translateWidth, translateHeight, 0);
        m_Display.m_pDevice.Transform.World = world;

        Boolean dictionaryNeedsRefreshing = false;

        // The cached sizes are compared with the unclamped globals, and any change forces a
        // rebuild before drawing.
        if (m_GridSizeX != Globals.GridSizeX)
        {
          m_GridSizeX = Math.Max(0.0001f, Globals.GridSizeX);
          dictionaryNeedsRefreshing = true;
        }

        if (m_GridSizeY != Globals.GridSizeY)
        {
          m_GridSizeY = Math.Max(0.0001f, Globals.GridSizeY);
          dictionaryNeedsRefreshing = true;
        }

        if (dictionaryNeedsRefreshing || m_VertexBuffers.ContainsKey(RefreshComponents.GridHandler) == false)
        {
          RegenerateGrid();
        }

        m_VertexBuffers[RefreshComponents.GridHandler].Visible = true;        
        m_VertexBuffers.Render(m_Display.m_pDevice, true, new List<Layer>());

        // Applying the inverse translation returns the device's world transform to the control's
        // matrix for later render modules.
        world *= Matrix.Translation(-translateWidth, -translateHeight, 0);
        m_Display.m_pDevice.Transform.World = world;

      }
    }

    /// <summary>
    /// Returns the nearest multiple of the given double.
    /// Note that for our purposes, Math.Round() does not work as it uses banker's rounding
    /// and produces a different result than mathematic rounding rules for some of the values we need rounded.
    /// As such this function is used instead.
    /// </summary>
    public static double NearestMultiple(double num, double multiple)
    {
      // A zero multiple returns 0 instead of dividing by zero.
      if (multiple == 0)
        return 0;
      // Halves round upward. For example, 2.5 with multiple 1 gives floor(3.0) = 3, where
      // Math.Round gives 2, and -2.5 gives -2.
      return Math.Floor((num + (multiple / 2)) / multiple) * multiple;
    }

    public void RegenerateGrid(object sender, RefreshModuleEventArgs e)
    {
      if (m_VertexBuffers == null)
      {
        // The dictionary is created only on the first refresh, from the device's capabilities, and
        // the grid line list is registered under its key.
        m_VertexBuffers = new VertexBufferDictionary(e.Device.DeviceCaps);

        if (m_VertexBuffers.ContainsKey(RefreshComponents.GridHandler) == false)
          m_VertexBuffers.AddNewLineSegmentList(RefreshComponents.GridHandler);
      }
      RegenerateGrid();
    }

    public void RegenerateGrid()
    {
      System.Drawing.Color colour = Globals.ColorGrid;

      // Display size is not part of this check, so resizing the control alone does not recompute
      // the column count.
      if (m_GridSizeX == m_LastGridSizeX && m_GridSizeY == m_LastGridSizeY && m_LastColour == colour)
        return;

      // This method needs m_VertexBuffers to already hold the grid key, which the event overload
      // or RenderGrid's checks ensure.
      LineSegmentList gridHandler = m_VertexBuffers[RefreshComponents.GridHandler];

      // Columns scale with the aspect ratio and are rounded to an even count so the grid is
      // symmetric about the origin. For example, 800x600 gives 66.67, which truncates to 66 and
      // stays 66.
      m_ColumnCount = (Int32)(50 * (m_Display.DisplayRectangle.Width / (Single)m_Display.DisplayRectangle.Height));
      m_ColumnCount = (Int32)NearestMultiple(m_ColumnCount, 2);

      m_LastGridSizeX = m_GridSizeX;
      m_LastGridSizeY = m_GridSizeY;

      List<LineSegment> gridLines = new List<LineSegment>();

      m_LastColour = colour;

      float startWidth = -(m_ColumnCount * m_GridSizeX / 2);
      // The row span is fixed at 50 cells, while the column span varies with aspect ratio.
      float startHeight = -(50 * m_GridSizeY / 2);
      float endPointWidth = Math.Abs(startWidth);
      float endPointHeight = Math.Abs(startHeight);

      // Both loops stop before the far edge, so the top and right border lines are added
      // explicitly afterwards.
      for (Single w = startWidth; w < endPointWidth; w += m_GridSizeX)
      {
        gridLines.Add(new LineSegment(VertexType.Absolute, new Vector3(w, startHeight, 0), new Vector3(w, endPointHeight, 0), Vector3.Empty, colour));
      }

      for (Single h = startHeight; h < endPointHeight; h += m_GridSizeY)
      {
        gridLines.Add(new LineSegment(VertexType.Absolute, new Vector3(startWidth, h, 0), new Vector3(endPointWidth, h, 0), Vector3.Empty, colour));
      }

      gridLines.Add(new LineSegment(VertexType.Absolute, new Vector3(startWidth, endPointHeight, 0), new Vector3(endPointWidth, endPointHeight, 0), Vector3.Empty, colour));
      gridLines.Add(new LineSegment(VertexType.Absolute, new Vector3(endPointWidth, startHeight, 0), new Vector3(endPointWidth, endPointHeight, 0), Vector3.Empty, colour));

      // The old segments are cleared only after the new list is fully built.
      gridHandler.Clear();

      foreach (LineSegment section in gridLines)
      {
        gridHandler.Add(section);
      }
    }
  }
  #endregion

  #region DisplayModeSorter
  /// <summary>
  ///  Sort display modes by resolution, format, then refresh rate.
  /// </summary>
  public class DisplayModeSorter : IComparer<DisplayMode>
  {
    /// <summary>
    /// Ordering is ascending by width, then height, then the numeric value of the format, then
    /// refresh rate. For example, 1024x768 at 60 sorts before 1024x768 at 75, and both sort after
    /// any mode 800 wide.
    /// </summary>
    public virtual Int32 Compare(DisplayMode x, DisplayMode y)
    {
      DisplayMode f1 = x;
      DisplayMode f2 = y;

      if (f1.Width > f2.Width)
      {
        return 1;
      }
      if (f1.Width < f2.Width)
      {
        return -1;
      }

      if (f1.Height > f2.Height)
      {
        return 1;
      }
      if (f1.Height < f2.Height)
      {
        return -1;
      }

      if ((int)f1.Format > (int)f2.Format)
      {
        return 1;
      }
      if ((int)f1.Format < (int)f2.Format)
      {
        return -1;
      }

      if (f1.RefreshRate > f2.RefreshRate)
      {
        return 1;
      }
      if (f1.RefreshRate < f2.RefreshRate)
      {
        return -1;
      }
      return 0;
    }
  }
  #endregion 
};
