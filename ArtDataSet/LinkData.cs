/*
 * Holds a link between two closed shapes: their root entities, the toolpath index on each side, a
 * raw path and a computed link path. Each setter and update method raises PropertyChanged with the
 * matching name. LinkPath locks on a string built from the source's EntityID, regenerates the
 * source's toolpaths when they are flagged, then returns the path last passed to Update_LinkPath.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CydeDor;

namespace ArtDataSet
{
   public partial class LinkData : INotifyPropertyChanged
   {
      private ClosedShape m_sourceRoot;
      private ClosedShape m_destRoot;
      private int m_sourceTool, m_destTool;
      private IList<DSegment2D> m_linkPath;
      private IList<DSegment2D> m_cached;
      private Entity m_sourceShape, m_destShape;

      /// <summary>
      /// Backed by m_destShape, not by m_destRoot, which backs Destination. SourceRootEntity pairs
      /// with m_sourceShape in the same way.
      /// </summary>
      public Entity DestinationRootEntity
      {
         get { return m_destShape; }
         set
         {
            m_destShape = value;
            OnChanged("DestinationRootEntity");
         }
      }
      public Entity SourceRootEntity
      {
         get { return m_sourceShape; }
         set
         {
            m_sourceShape = value;
            OnChanged("SourceRootEntity");
         }
      }

      public ClosedShape Source
      {
         get { return m_sourceRoot; }
         set { m_sourceRoot = value; OnChanged("Source"); }
      }
      public ClosedShape Destination
      {
         get { return m_destRoot; }
         set { m_destRoot = value; OnChanged("Destination"); }
      }

      public int SourceToolpathIndex
      {
         get { return m_sourceTool; }
         set { m_sourceTool = value; OnChanged("SourceToolpathIndex"); }
      }
      public int DestinationToolpathIndex
      {
         get { return m_destTool; }
         set { m_destTool = value; OnChanged("DestinationToolpathIndex"); }
      }
      
      internal IList<DSegment2D> RawPath { get { return m_linkPath; } }
      /// <summary>
      /// Keeps the given list object itself and raises "RawPath".
      /// </summary>
      internal void Init_RawPath(IList<DSegment2D> rawPath)
      {
         m_linkPath = rawPath;
         OnChanged("RawPath");
      }

      /// <summary>
      /// Replaces the value that LinkPath returns and raises "LinkPath".
      /// </summary>
      internal void Update_LinkPath(IList<DSegment2D> linkPath)
      {
         m_cached = linkPath;
         OnChanged("LinkPath");
      }

      public IList<DSegment2D> LinkPath
      {
         get
         {
            // The string is interned, so every LinkData whose Source has the same EntityID shares
            // one lock. Source must be non-null.
            lock (string.Intern("LinkData." + Source.EntityID))
            {
               if (Source.ToolpathsNeedUpdate)
                  Source.UpdateToolPaths();
               return m_cached;
            }
         }
      }

      public event PropertyChangedEventHandler PropertyChanged;
      private void OnChanged(string propertyName)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
   }
}
