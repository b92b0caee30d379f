using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SettingsData;
using System.Windows.Forms;
using System.Threading;

namespace ArtDataSet
{
	/// <summary>
	/// Thread safe version of LayersLibrary.
	/// </summary>
	public class SafeLayersLibrary : IDisposable
	{
		#region Private Variables
		private LayersLibrary _layersLibrary = null;
		/// <summary>
		/// NoRecursion means a thread already holding this lock cannot take it again. Any member
		/// that holds it must call _layersLibrary directly, never another member of this class, or
		/// the nested Enter throws LockRecursionException.
		/// </summary>
		private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
		#endregion

		#region Constructor

		public SafeLayersLibrary( ArtTSDataBase dbase )
		{
			_lock.EnterWriteLock();
			try
			{
				_layersLibrary = new LayersLibrary( dbase );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		public SafeLayersLibrary( ArtTSDataBase dbase, IList<Layer> layers )
		{
			_lock.EnterWriteLock();
			try
			{
				_layersLibrary = new LayersLibrary( dbase, layers );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// Dispose must run only once no thread is inside a locked member, since
				// ReaderWriterLockSlim.Dispose throws while the lock is held. Setting both fields
				// to null makes a second Dispose call do nothing.
				if ( _lock != null )
				{
					_lock.Dispose();
					_lock = null;
				}
				if ( _layersLibrary != null )
				{
					_layersLibrary.Dispose();
					_layersLibrary = null;
				}
			}
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Subscriptions are forwarded to the wrapped library, which raises these events. Handlers
		/// stay attached to it, not to this wrapper.
		/// </summary>
		public event LayersLibrary.LayersChangedEventHandler LayerAdded
		{
			add { this._layersLibrary.LayerAdded += value; }
			remove { this._layersLibrary.LayerAdded -= value; }
		}

		public event LayersLibrary.LayersChangedEventHandler LayerRemoved
		{
			add { this._layersLibrary.LayerRemoved += value; }
			remove { this._layersLibrary.LayerRemoved -= value; }
		}

		public event LayersLibrary.LayersChangedEventHandler LayerChanged
		{
			add { this._layersLibrary.LayerChanged += value; }
			remove { this._layersLibrary.LayerChanged -= value; }
		}

		#endregion

		#region Public Accessors

		public bool EditingViaDataGridView
		{
			get { return this._layersLibrary.EditingViaDataGridView; }
			set { this._layersLibrary.EditingViaDataGridView = value; }
		}

		public BindingSource BindingSource
		{
			get { return this._layersLibrary.BindingSource; }
		}

		public bool BindingSourceAllowEdit
		{
			get { return this._layersLibrary.BindingSourceAllowEdit; }
			set { this._layersLibrary.BindingSourceAllowEdit = value; }
		}

		public bool BindingSourceAllowRemove
		{
			get { return this._layersLibrary.BindingSourceAllowRemove; }
			set { this._layersLibrary.BindingSourceAllowRemove = value; }
		}

		public bool BindingSourceAllowNew
		{
			get { return this._layersLibrary.BindingSourceAllowNew; }
			set { this._layersLibrary.BindingSourceAllowNew = value; }
		}

		public bool BindingSourceJobFilter
		{
			get { return this._layersLibrary.BindingSourceJobFilter; }
			set { this._layersLibrary.BindingSourceJobFilter = value; }
		}

		#endregion

		/// <summary>
		/// Sets the playslists layers, for relevant material and thickness, as "current job" if a layer by the same name is from "current job" in the bound set of layers.
		/// </summary>
		/// <param name="toAllLayers">Sets the playslists layers, for relevant material and thickness, as "current job" if a layer by the same name is from "current job" in the bound set of layers.</param>
		/// <param name="cnt">Number of matching layers updated</param>
		/// <param name="snapshotLayers">Layers to import</param>
		public virtual void DataSetImportFromSnapshot( bool toAllLayers, ref int cnt, List<Layer> snapshotLayers )
		{
			// The whole import runs under one write lock, so no reader sees a half-imported set
			// and the rows cannot shift between a lookup and the edit that uses its position.
			_lock.EnterWriteLock();
			try
			{
				// These are the rows a match is looked up in. When importing to all layers that is
				// every row; otherwise it is only the rows in the current job.
				List<SettingsData.ToolShopDataSet.LayerLibraryRow> librows = null;
			  if ( toAllLayers )
			    librows = new List<SettingsData.ToolShopDataSet.LayerLibraryRow>( _layersLibrary.DataSetGetRows( null ) );
			  else
			    librows = new List<SettingsData.ToolShopDataSet.LayerLibraryRow>( _layersLibrary.DataSetGetRowsForJob() );

        SettingsData.ToolShopDataSet.LayerLibraryRow row = null;
        // A null snapshotLayers throws here, and the finally below still releases the lock.
        foreach ( Layer playsListLayer in snapshotLayers )
        {
          int index = -1;
          row = null;
          if ( toAllLayers )
          {
						// This calls the inner library rather than this class's DataSetFind, which
						// would try to take the read lock while the write lock is held.
						row = _layersLibrary.DataSetFind( playsListLayer.Name, playsListLayer.Material, playsListLayer.Thickness );
            if ( row != null )
              index = librows.IndexOf( row );
          }
          else
          {
						// When no row is found, index stays at -1, so in job mode the snapshot
						// layer is skipped.
						row = _layersLibrary.FindInJob( playsListLayer.Name, playsListLayer.Material, playsListLayer.Thickness );
            if ( row != null )
              index = librows.IndexOf( row );
          }

          // The position in librows is used as the position in BindingSource, so both must list
          // the rows in the same order. A row that is found but absent from librows also gives -1.
          if ( index != -1 ) // match
          {
            // cnt is only ever incremented, never reset, so it adds to whatever the caller passed
            // in. It counts updated and added rows alike.
            cnt += 1;
						DataRowView rowView = (DataRowView)_layersLibrary.BindingSource[index];
            // Only these seven columns are copied from the snapshot. Name, material and thickness
            // are the match key and keep their values.
            rowView[ArtDataSet.LayersLibrary.layerLibraryRowTypeColumnName] = playsListLayer.LayerType;
            rowView[ArtDataSet.LayersLibrary.layerLibraryRowLockedColumnName] = playsListLayer.Locked;
            rowView[ArtDataSet.LayersLibrary.layerLibraryRowVisibleColumnName] = playsListLayer.Visible;
            rowView[ArtDataSet.LayersLibrary.layerLibraryRowImportColumnName] = playsListLayer.Import;
            rowView[ArtDataSet.LayersLibrary.layerLibraryRowHierarchyColumnName] = playsListLayer.Hierarchy;
            rowView[ArtDataSet.LayersLibrary.layerLibraryRowInvertShapesColumnName] = playsListLayer.InvertShapes;
            rowView[ArtDataSet.LayersLibrary.layerLibraryRowToolpathingTemplateColumnName] = playsListLayer.ToolpathingTemplate;
          }
          else if ( toAllLayers )
          {
            // concat to end of playslist
            cnt += 1;
						// Only when importing to all layers is an unmatched snapshot layer added
						// as a new row, with every value copied.
						DataRowView rowView = _layersLibrary.NewRow( true, new Layer( playsListLayer.Name,
              playsListLayer.LayerType, playsListLayer.Visible, playsListLayer.Locked, playsListLayer.Import,
              playsListLayer.Hierarchy, playsListLayer.InvertShapes, playsListLayer.ToolpathingTemplate, playsListLayer.Material, playsListLayer.Thickness ) );
            // EndEdit commits the new row so the rebuild below includes it.
            rowView.EndEdit();
            // The list is rebuilt after each add so that a later snapshot layer matching the new
            // row finds it in librows. With a stale list, IndexOf would return -1 and the same
            // layer would be added a second time.
            librows = new List<SettingsData.ToolShopDataSet.LayerLibraryRow>( _layersLibrary.DataSetGetRows( null ) );
          }
        }
			}
			finally
			{
				// This runs even when a lookup or a column write throws, so the lock is always
				// freed. Rows updated or added before the failure stay changed.
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Add a layer to data set (null for inJob, if true add to end of active view)
		/// </summary>
		public virtual void DataSetAdd( SettingsData.ToolShopDataSet.LayerLibraryRow row )
		{
		  // Edits take the write lock, which waits for current readers to leave and blocks new
		  // readers and writers until the edit is done.
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetAdd( row );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Add a layer to the data set (null for inJob, if true add to end of active view)
		/// </summary>
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow DataSetAdd( Layer l )
		{
			_lock.EnterWriteLock();
			try
			{
        return _layersLibrary.DataSetAdd( l );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Access to the data set view's BindingSource.AddNew which is different depending on
		/// "allView" (true if in playslist edit or false if in layer library edit).
		/// </summary>
		/// <param name="allView">True if in layer library mode, false in playslist mode</param>
		public virtual DataRowView NewRow( bool allView, Layer l )
		{
			_lock.EnterWriteLock();
			try
			{
        return _layersLibrary.NewRow( allView, l );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Accept any changes made to any layer library rows, optionally issuing event to update screens 
		/// </summary>
		public virtual void DataSetAcceptChanges( bool fireEvents )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetAcceptChanges( fireEvents );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Undo any changes (discard) that have not been saved to the database
		/// </summary>
		public virtual void DataSetRejectChanges( bool fireEvents )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetRejectChanges( fireEvents );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Returns the number of rows in the data set (cast from List of SettingsData.ToolShopDataSet.LayerLibraryRow)
		/// </summary>
		public virtual int Count
		{
			get { _lock.EnterReadLock(); try { return _layersLibrary.Count; } finally { _lock.ExitReadLock(); } }
		}

		/// <summary>
		/// Returns the all rows in the data set (cast from List of SettingsData.ToolShopDataSet.LayerLibraryRow)
		/// </summary>
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow this[int index]
		{
			get { _lock.EnterReadLock(); try { return _layersLibrary[index]; } finally { _lock.ExitReadLock(); } }
		}

		/// <summary>
		/// Searches for a layer library row by layer name in the data set.
		/// </summary>
		/// <param name="layerName">Name of the layer to return</param>
		/// <returns>The row or null if not found</returns>		
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow this[string layerName]
		{
			get { _lock.EnterReadLock(); try { return _layersLibrary[layerName]; } finally { _lock.ExitReadLock(); } }
		}

		/// <summary>
		/// Get all layerlibrary rows in data set
		/// </summary>
		public virtual IList<SettingsData.ToolShopDataSet.LayerLibraryRow> DataSetGetRows()
		{
			_lock.EnterReadLock();
			try
			{
				// The rows are copied into a new list while the read lock is held, so the caller
				// can iterate after the lock is released. The list is new, but the rows in it are
				// the library's own.
				return new List<SettingsData.ToolShopDataSet.LayerLibraryRow>( _layersLibrary.DataSetRows.Cast<SettingsData.ToolShopDataSet.LayerLibraryRow>() );
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Return search results as layer struct
		/// </summary>
		public virtual IList<Layer> DataSetGetLayers()
		{
			_lock.EnterReadLock();
			try
			{
				// This enumerates the library itself under the read lock and returns the Layer
				// values in a new list.
				return new List<Layer>( _layersLibrary );
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to visible or not visible
		/// </summary>
		public virtual void DataSetSetLayerVisible( string layer, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerVisible( layer, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to locked or not locked
		/// </summary>
		public virtual void DataSetSetLayerLocked( string layer, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerLocked( layer, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to import or not import
		/// </summary>
		public virtual void DataSetSetLayerImport( string layer, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerImport( layer, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to import or not import (also set matches to relevant material and thickness)
		/// </summary>
		public virtual void DataSetSetLayerImport( string layer, string material, double thickness, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerImport( layer, material, thickness, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to hierarchy or not hierarchy
		/// </summary>
		public virtual void DataSetSetLayerHierarchy( string layer, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerHierarchy( layer, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to hierarchy or not hierarchy (also set matches to relevant material and thickness)
		/// </summary>
		public virtual void DataSetSetLayerHierarchy( string layer, string material, double thickness, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerHierarchy( layer, material, thickness, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to invert shapes or not invert shapes
		/// </summary>
		public virtual void DataSetSetLayerInvertShapes( string layer, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerInvertShapes( layer, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to invert shapes or not invert shapes (also set matches to relevant material and thickness)
		/// </summary>
		public virtual void DataSetSetLayerInvertShapes( string layer, string material, double thickness, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerInvertShapes( layer, material, thickness, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to current job or not current job
		/// </summary>
		public virtual void DataSetSetLayerCurrentJob( string layer, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerCurrentJob( layer, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Set all rows in the dataset by layer name to current job or not current job (also set matches to relevant material and thickness)
		/// </summary>
		public virtual void DataSetSetLayerCurrentJob( string layer, string material, double thickness, bool isOn )
		{
		  _lock.EnterWriteLock();
			try
			{
        _layersLibrary.DataSetSetLayerCurrentJob( layer, material, thickness, isOn );
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Returns all rows for a specified layer, or all rows if layer is null or String.Empty
		/// </summary>
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow[] DataSetGetRows( string layer )
		{
			_lock.EnterReadLock();
			try
			{
				return _layersLibrary.DataSetGetRows( layer );
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Find a layer library row in the data set
		/// </summary>
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow DataSetFind( string layername, string material, double thickness )
		{
			// The read lock lets several lookups run at once, but each waits while a write-locked
			// edit is in progress.
			_lock.EnterReadLock();
			try
			{
				return _layersLibrary.DataSetFind( layername, material, thickness );
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Searches for layer library rows in the data set by name only and returns the rows found.
		/// </summary>
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow[] DataSetFindByLayer( string layername )
		{
			_lock.EnterReadLock();
			try
			{
				return _layersLibrary.DataSetFindByLayer( layername );
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Searches for a layer library row by name in the data set for layers included in job.
		/// </summary>
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow[] DataSetFindByLayerInJob( string layername )
		{
			_lock.EnterReadLock();
			try
			{
				return _layersLibrary.DataSetFindByLayerInJob( layername );
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Find most appropriate row, if isExactMatch == false, then the first row found for a matching layer matching
		/// material and thickness preference with material preference is returned
		/// </summary>
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow DataSetFindMostAppropriateRow( string layerName, string materialName, double materialThickness, out bool isExactMatch )
		{
			_lock.EnterReadLock();
			try
			{
				return _layersLibrary.DataSetFindMostAppropriateRow( layerName, materialName, materialThickness, out isExactMatch );
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Find a layer library row in the data set for layers included in job
		/// </summary>
		public virtual SettingsData.ToolShopDataSet.LayerLibraryRow FindInJob( string layername, string material, double thickness )
		{
			_lock.EnterReadLock();
			try
			{
				return _layersLibrary.FindInJob( layername, material, thickness );
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Fire an event to the screens that NonATP layers library has possibly changed
		/// </summary>
		public void FireNonATPLayersChangedEvent()
		{
      _layersLibrary.FireNonATPLayersChangedEvent();
		}

	}
}
