/*
 * Converts in-memory drawing data (links between shapes, open contours with their toolpaths, and a
 * whole database) into serializable snapshot objects, and rebuilds live objects from them. Every
 * cross-reference is saved as an integer EntityID or toolpath index, never as an object, so
 * loading resolves those numbers again. SaveDatabaseFormat_1_5_1 gathers entities, layers, groups,
 * cut order and links, handing its links list to each EntityData_1_5_1 it builds. UpdateDatabase
 * rebuilds entities into an ID lookup, then resolves groups, links and cut order through it, and
 * finally merges top-level entities into the target database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using CydeDor;
using ArtTouch;
using ProtoBuf;
using Serialization = System.Runtime.Serialization;
using SettingsData;

namespace ArtDataSet.SaveFileTypes
{
	#region LinkData_1_5_0
	[Serializable]
	[ProtoContract(UseProtoMembersOnly = true)]
	internal sealed partial class LinkData_1_5_0
	{
		/// <summary>
		/// Segments are copied one by one, and both endpoints are reduced to EntityIDs. A missing
		/// root entity is stored as -1; UpdateDatabase turns -1 back into null.
		/// </summary>
		public LinkData_1_5_0( LinkData e )
		{
			foreach( DSegment2D i in e.TransitionSegments )
				this.segments.Add( i );
			this.previousEntity = e.Source.EntityID;
			this.previousToolpathIndex = e.SourceToolpathIndex;
			this.sourceRootEntity = ( e.SourceRootEntity == null ) ? -1 : e.SourceRootEntity.EntityID;
			this.nextEntity = e.Destination.EntityID;
			this.nextToolpathIndex = e.DestinationToolpathIndex;
			this.destinationRootEntity = ( e.DestinationRootEntity == null ) ? -1 : e.DestinationRootEntity.EntityID;
		}

		public LinkData_1_5_0()
		{
		}

		public Int32 PreviousEntity { get { return this.previousEntity; } }
		public Int32 NextEntity { get { return this.nextEntity; } }
		public Int32 SourceRootEntity { get { return this.sourceRootEntity; } }
		public Int32 DestinationRootEntity { get { return this.destinationRootEntity; } }

		/// <summary>
		/// BinaryFormatter runs no constructors or field initializers, so without this hook an
		/// older stream lacking the optional root fields would leave them at 0, which would be
		/// looked up as a real EntityID.
		/// </summary>
		[Serialization.OnDeserializing]
		private void InitializeSerializedEntities_Old( Serialization.StreamingContext sr )
		{
			this.sourceRootEntity = -1;
			this.destinationRootEntity = -1;
		}

		/// <summary>
		/// This does the same for protobuf. When fields 6 and 7 are absent, the values stay -1 ("no
		/// root") instead of 0.
		/// </summary>
		[ProtoBeforeDeserialization]
		private void InitializeSerializedEntities()
		{
			this.sourceRootEntity = -1;
			this.destinationRootEntity = -1;
		}

		/// <summary>
		/// The caller must pass entities already resolved from the stored IDs. The segments go into
		/// a new list, so the snapshot and the live link never share one.
		/// </summary>
		public LinkData ToMemoryData( ClosedShape e, ClosedShape c, Entity r, Entity d )
		{
			LinkData Result = new LinkData();
			Result.TransitionSegments = new List<DSegment2D>();
			foreach( DSegment2D i in this.segments )
				Result.TransitionSegments.Add( i );
			Result.Source = e;
			Result.SourceToolpathIndex = this.previousToolpathIndex;
			Result.Destination = c;
			Result.DestinationToolpathIndex = this.nextToolpathIndex;
			Result.SourceRootEntity = r;
			Result.DestinationRootEntity = d;
			return Result;
		}

		/// <summary>
		/// Proto member numbers identify fields on the wire. Renumbering them makes existing files
		/// unreadable.
		/// </summary>
		[ProtoMember( 1, AsReference = true, DynamicType = true )]
		private ArrayList segments = new ArrayList();
		[ProtoMember( 2 )]
		private Int32 previousEntity;
		[ProtoMember( 3 )]
		private Int32 previousToolpathIndex;
		[ProtoMember( 4 )]
		private Int32 nextEntity;
		[ProtoMember( 5 )]
		private Int32 nextToolpathIndex;
		[DefaultValue( -1 ), ProtoMember( 6, IsRequired = false ), Serialization.OptionalField]
		private Int32 sourceRootEntity = -1;
		[DefaultValue( -1 ), ProtoMember( 7, IsRequired = false ), Serialization.OptionalField]
		private Int32 destinationRootEntity = -1;
	}
	#endregion
	
	#region OpenContourData_1_5_1
	
	[Serializable]
	internal sealed partial class OpenContourData_1_5_1
	{		
		/// <summary>
		/// For each toolpath that has a cleanup pass, this records its index within this contour,
		/// mapped to the index of that cleanup pass.
		/// </summary>
		public OpenContourData_1_5_1( OpenContour e )
		{
			foreach( LinearToolPath i in e.GetRawToolPaths() )
			{
				this.toolPaths.Add( new ToolPathData_1_5_1( i, null ) );
				if( i.CleanupPass != null )
					this.toolpathCleanupPassIndicies.Add( e.GetLinearToolPathIndexOf( i ), e.GetLinearToolPathIndexOf( (LinearToolPath)i.CleanupPass ) );
			}
		}
		
		public OpenContourData_1_5_1()
		{
		}
		
		/// <summary>
		/// Toolpaths are re-added in saved order, so the stored indices point at the same toolpaths
		/// before cleanup passes are assigned. If a LinearToolPathData_1_5_1 entry appears, it
		/// returns at once with only the earlier toolpaths and no cleanup passes.
		/// </summary>
		public OpenContour ToMemory()
		{
			OpenContour Result = new OpenContour();
			lock ( Result.ToolPathLockObject )
			{
				foreach( Object i in this.toolPaths )
				{
					if( i is LinearToolPathData_1_5_1 )
						return Result;
					Result.AddRawLinearToolPath( (LinearToolPath)((ToolPathData_1_5_1)i).ToMemory( Result ) );
				}
				// The cleanup map is an optional field, so a stream written without it
				// deserializes it as null.
				if( this.toolpathCleanupPassIndicies != null )
				{
					foreach( DictionaryEntry i in this.toolpathCleanupPassIndicies )
						Result.AssignCleanupPass( (Int32)i.Key, (Int32)i.Value );
				}
			}
			return Result;
		}
				
		private ArrayList toolPaths = new ArrayList();
		[Serialization.OptionalField]
		private Hashtable toolpathCleanupPassIndicies = new Hashtable();
	}
	#endregion
	
	#region OpenContourData_1_5_1_Proto

	[Serializable]
	[ProtoContract(UseProtoMembersOnly=true)]
	internal sealed partial class OpenContourData_1_5_1_Proto
	{
		/// <summary>
		/// Protobuf counterpart of the class above. Here the index map is stored as a list of
		/// key/value pairs.
		/// </summary>
		public OpenContourData_1_5_1_Proto( OpenContour e )
		{
			foreach( LinearToolPath i in e.GetRawLinearToolPaths() )
			{
				this.toolPaths_Proto.Add( new ToolPathData_1_5_1_Proto( i, null ) );
				if( i.CleanupPass != null )
					this.toolpathCleanupPassIndicies_Proto.Add( new KeyValuePair<Int32, Int32>( e.GetLinearToolPathIndexOf( i ), e.GetLinearToolPathIndexOf( (LinearToolPath)i.CleanupPass ) ) );
			}
		}
		
		public OpenContourData_1_5_1_Proto()
		{
		}
		
		public OpenContour ToMemory()
		{
			OpenContour Result = new OpenContour();
			lock ( Result.ToolPathLockObject )
			{
				foreach( Object i in this.toolPaths_Proto )
				{
					if( i is LinearToolPathData_1_5_1_Proto )
						return Result;
					Result.AddRawLinearToolPath( (LinearToolPath)((ToolPathData_1_5_1_Proto)i).ToMemory( Result ) );
				}
				// Guards against a null list when field 2 was never written or was set to null.
				if( this.toolpathCleanupPassIndicies_Proto != null )
				{
					foreach( KeyValuePair<Int32, Int32> i in this.toolpathCleanupPassIndicies_Proto )
						Result.AssignCleanupPass( i.Key, i.Value );
				}
			}
			return Result;
		}
		
		[ProtoMember( 1, AsReference = true, DynamicType = true )]
		private ArrayList toolPaths_Proto = new ArrayList();
		[ProtoMember( 2, IsRequired = false )]
		private List<KeyValuePair<System.Int32,System.Int32>> toolpathCleanupPassIndicies_Proto = new List<KeyValuePair<System.Int32,System.Int32>>();
	}
	#endregion
	
	#region SaveDatabaseV1_5_1
	
	[Serializable]
	public class SaveDatabaseFormat_1_5_1 : ISaveDatabaseFormat
	{
		/// <summary>
		/// Current worksheet data is captured first, then the database contents.
		/// </summary>
		internal SaveDatabaseFormat_1_5_1( ArtTSDataBase dataBase )
		{
			this.sheets = Globals.GetWorkSheetSaveData();
			this.LoadFromDataBase( dataBase );
		}
		
		public SaveDatabaseFormat_1_5_1()
		{
		}
		
		/// <summary>
		/// Returns a copy, so callers cannot change the stored warnings.
		/// </summary>
		public IEnumerable<String> WarningMessages { get { return new List<String>( this.warningMessages ); } }
		
		/// <summary>
		/// Settings are not serialized. When null, UpdateDatabase behaves as if sheet update and
		/// orphan restoring were both enabled.
		/// </summary>
		SaveDatabaseSettings_1_5_0 ISaveDatabaseFormat.Settings
		{
			set { this.settings = value; }
		    get { return this.settings; }
		}
		
		private void LoadFromDataBase( ArtTSDataBase e )
		{
			foreach( Entity j in e )
				this.entities.Add( new EntityData_1_5_1( j, this.links ) );
			foreach( Layer j in e.LayerSet.Values )
				this.layers.Add( j );
			foreach( Group j in e.Groups )
				this.groups.Add( new GroupData_1_4_1( j ) );
			// Cut order is saved as EntityID to position pairs.
			foreach( KeyValuePair<Entity, Int32> j in e.CutOrder )
				this.cutOrder.Add( new DictionaryEntry( j.Key.EntityID, j.Value ) );
		}

		void ISaveDatabaseFormat.UpdateDatabase( ArtTSDataBase e )
		{
			if( this.sheets != null && ( this.settings == null || this.settings.UpdateSheetData ) )
			{
				// If the worksheet data cannot be applied, the database is left untouched.
				if( !Globals.SetWorkSheetData( this.sheets ) )
					return;
			}
			try
			{
				foreach( Object i in this.layers )
				{
					Layer j = null;
					// Saved layers may be Layer_1_6_0 objects, which are converted. A name already
					// present keeps its existing layer and takes only its visibility and lock
					// state. Unnamed layers are skipped.
					if( i is Layer_1_6_0 )
						j = new Layer( (Layer_1_6_0)i );
					else
						j = (Layer)i;
					if( !String.IsNullOrEmpty( j.Name ) )
					{
						if( e.LayerSet.ContainsKey( j.Name ) )
						{
							e.LayerSet[j.Name].Visible = j.Visible;
							e.LayerSet[j.Name].Locked = j.Locked;
						}
						else
							e.LayerSet.Add( j.Name, j );
					}
				}
				// The first pass builds everything except pending orphans, so every possible
				// parent is in the lookup before any orphan is attached. Holes and open contours
				// are registered under their own IDs, so groups, links and cut order can refer to
				// them.
				List<EntityData_1_5_1> olfEntities = new List<EntityData_1_5_1>();
				Dictionary<Int32, Entity> entityLookup = new Dictionary<Int32, Entity>();
				foreach( EntityData_1_5_1 i in this.entities )
				{
					if( i.IsPendingOrphan() )
						olfEntities.Add( i );
					else
					{
						entityLookup.Add( i.ID(), i.ToMemoryData() );
						ClosedShape j = entityLookup[i.ID()] as ClosedShape;
						if( j != null )
						{
							foreach( ClosedShape k in j.Holes )
								entityLookup.Add( k.EntityID, k );
							foreach( OpenContour k in j.OpenContours )
								entityLookup.Add( k.EntityID, k );
						}
					}
				}
				foreach( EntityData_1_5_1 i in olfEntities )
				{
					// A found parent is cast to ClosedShape. A parent of any other type raises
					// InvalidCastException, which is reported below as a corrupt file.
					if( entityLookup.ContainsKey( i.ParentID() ) )
					{
						Entity k = i.ToMemoryData();
						ClosedShape ShapeResult = k as ClosedShape;
						if( ShapeResult != null )
							((ClosedShape)entityLookup[i.ParentID()]).Holes.Add( ShapeResult );
						else
							((ClosedShape)entityLookup[i.ParentID()]).OpenContours.Add( (OpenContour)k );
						k.OutsideShape = entityLookup[i.ParentID()];
						entityLookup.Add( i.ID(), k );
					}
					else 
					{
						// An orphan whose parent was not saved becomes a standalone entity, or the
						// load fails with a corrupt-file error.
						if( this.settings == null || this.settings.RestoreOrphans )
							entityLookup.Add( i.ID(), i.ToMemoryData() );
						else
							throw new InvalidOperationException( Globals.EmbeddedStrings.ParentShapeNotSaved );
					}
				}
				List<IList<Entity>> groupResults = new List<IList<Entity>>();
				foreach( Object i in this.groups )
				{
					IList<Entity> groupResult = ((GroupData_1_4_1)i).ToMemoryData(entityLookup);
					// Groups that resolve to no entities are dropped.
					if( groupResult.Count > 0 )
						groupResults.Add( groupResult );
				}
				List<LinkData> newLinks = new List<LinkData>();
				if( this.links != null )
				{
					foreach( Object i in this.links )
					{
						// A link naming an ID absent from the lookup is skipped with a warning
						// instead of failing the load.
						try
						{
							LinkData_1_5_0 j = (LinkData_1_5_0)i;
							newLinks.Add( j.ToMemoryData( (ClosedShape)entityLookup[j.PreviousEntity], (ClosedShape)entityLookup[j.NextEntity], j.SourceRootEntity == -1 ? null : entityLookup[j.SourceRootEntity], j.DestinationRootEntity == -1 ? null : entityLookup[j.DestinationRootEntity] ) );
						}
						catch( KeyNotFoundException )
						{
							this.warningMessages.Add( Globals.EmbeddedStrings.NoLongerExists );
						}
					}
				}
				List<KeyValuePair<Entity, Int32>> cutOrder = new List<KeyValuePair<Entity, Int32>>();
				// Unlike links, a missing ID here throws KeyNotFoundException. That type is not
				// rewrapped, so it propagates unchanged.
				foreach( Object i in this.cutOrder )
				{
					DictionaryEntry j = (DictionaryEntry)i;
					cutOrder.Add( new KeyValuePair<Entity, Int32>( entityLookup[(Int32)j.Key], (Int32)j.Value ) );
				}
	
				// Only top-level entities are added; holes and open contours come in with their
				// parent. Any ID already used in the target gets a fresh one. Groups, links and
				// cut order hold object references, so renumbering does not break them.
				foreach( Entity i in entityLookup.Values )
				{
					if( i.OutsideShape == null )
					{
						ClosedShape j = i as ClosedShape;
						if( j != null )
						{
							foreach( ClosedShape k in j.Holes )
							{
								if( e[k.EntityID] != null )
									k.AllocateNewID();
							}
							foreach( OpenContour k in j.OpenContours )
							{
								if( e[k.EntityID] != null )
									k.AllocateNewID();
							}
						}
						if( e[i.EntityID] != null )
							i.AllocateNewID();
						e.Add( i );
					}
				}
				// Grouping, linking and cut order are applied only after every entity has been
				// added to the database.
				foreach( IList<Entity> i in groupResults )
					e.Group( i );
				foreach( LinkData i in newLinks )
					e.Link( i );
				e.SetCutOrder( cutOrder );
			}
			catch( Exception Exc )
			{
				// Serialization, invalid-operation and cast failures become one corrupt-file
				// error, with the cause as the inner exception. Others are rethrown with their
				// stack intact.
				if( Exc is Serialization.SerializationException
				|| Exc is InvalidOperationException
				|| Exc is InvalidCastException )
					throw new InvalidOperationException( Globals.EmbeddedStrings.CorruptFile, Exc );
				else
					throw;
			}
		}
		
		/// <summary>
		/// Deserialization skips constructors, so the warnings list must be created here before
		/// UpdateDatabase can add to it.
		/// </summary>
		[Serialization.OnDeserializing]
		private void InitializeStuff( Serialization.StreamingContext c )
		{
			this.warningMessages = new List<String>();
		}

		/// <summary>
		/// Optional, so streams without worksheet data still load; sheets then stays null and sheet
		/// update is skipped.
		/// </summary>
		[Serialization.OptionalField]
		private MaterialSetSaveData_1_5_0 sheets;

		[NonSerialized]
		private SaveDatabaseSettings_1_5_0 settings;

		[NonSerialized]
		private List<String> warningMessages;

		/// <summary>
		/// Untyped lists. The casts in UpdateDatabase fix which element types are expected, and a
		/// wrong type surfaces as a corrupt-file error.
		/// </summary>
		private ArrayList entities = new ArrayList();
		private ArrayList groups = new ArrayList();
		private ArrayList cutOrder = new ArrayList();
		private ArrayList layers = new ArrayList();
		[Serialization.OptionalField]
		private ArrayList links = new ArrayList();
	}
	#endregion
}
