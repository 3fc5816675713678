/*
 * Outputs is an entity row that extends the base entity with delete tombstones, a lazily loaded
 * parent Equipment, and extra in-memory properties for data binding. When an entity that belongs
 * to a collection is deleted, MarkAsDeleted adds a tombstone to that collection's tombstone set,
 * then lets the base mark the row. The static Delete methods build a key-only entity, accept its
 * changes, mark it deleted and save it. The Equipment link is registered as a pre-save object, so
 * ApplyPreSaveKeys can copy the parent's GUID into FkEquipment before this row is written.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using System.Xml;
using System.Xml.Serialization;


namespace AldaVio.GlobalDataAccess
{
	[Serializable]
	[System.Xml.Serialization.XmlType("Outputs")]
	[System.Runtime.Serialization.DataContractAttribute]
	[System.Runtime.Serialization.KnownType(typeof(Outputs))]
	[System.Diagnostics.DebuggerDisplay("Data = {Debug}")]
	public class Outputs : esOutputs, IConvertible
	{
		/// <summary>
		/// These plain fields live only in this object; GetLocalBindingProperties exposes them,
		/// with the auto-properties below, to binding.
		/// </summary>
		private string tagString;
		private bool isSelected;
		private int order;
		private string cableNumber;
		private string destination;
		private bool isAssigned;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.RootHidden)]
		protected override esEntityDebuggerView[] Debug 
		{
			get 
			{
				return base.Debug;
			}
		}

		/// <summary>
		///	Override the base, make a tombstone record of this delete
		/// </summary>
		public override void MarkAsDeleted()
		{
			// A tombstone is written only when the entity belongs to a collection; otherwise the
			// delete goes ahead with no tombstone record.
			OutputsCollection thisCollection = (OutputsCollection)this.GetCollection();
			if (thisCollection != null)
			{
				OutputsTombstones tombstone = thisCollection.GetTombstonesCollection().AddNew();

				// Uses local time, not UTC.
				tombstone.DeletedDate = DateTime.Now;
				// Stores the deleted output's key so the removal can be traced. The tombstone gets
				// its own new Id on the next step.
				tombstone.DeletedPK = this.OutputGUID;
				
				tombstone.Id = Guid.NewGuid();
			}
			// The base deletion runs whether or not a tombstone was added.
			base.MarkAsDeleted();
		}

		public override esEntity CreateInstance()
		{
			return new Outputs();
		}

		/// <summary>
		/// Deletes by key without loading the row. AcceptChanges runs before MarkAsDeleted, so the
		/// key-only stub is marked deleted from an unmodified state rather than as a newly added
		/// row.
		/// </summary>
		public static void Delete(System.Guid outputGUID)
		{
			Outputs entity = new Outputs();
			entity.OutputGUID = outputGUID;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}

		/// <summary>
		/// Same as Delete(Guid), but passes the access type through to Save.
		/// </summary>
		public static void Delete(System.Guid outputGUID, esSqlAccessType sqlAccessType)
		{
			Outputs entity = new Outputs();
			entity.OutputGUID = outputGUID;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}

		/// <summary>
		/// Lets an Outputs be passed wherever an OutputsProxyStub is expected; each conversion
		/// wraps the entity in a new stub.
		/// </summary>
		public static implicit operator OutputsProxyStub(Outputs entity)
		{
			return new OutputsProxyStub(entity);
		}

		[System.Xml.Serialization.XmlIgnore]
		public Equipment UpToEquipmentByFkEquipment
		{
			// Returns null whenever lazy loading is disabled, even if a value was set. Otherwise
			// it queries once by FkEquipment on the same connection name and caches the result. If
			// FkEquipment has no value, nothing is cached, so the next call checks again.
			get
			{
				if(this.es.IsLazyLoadDisabled) return null;

				if(_UpToEquipmentByFkEquipment == null)
				{
					if(this.FkEquipment.HasValue)
					{
						_UpToEquipmentByFkEquipment = new Equipment();
						_UpToEquipmentByFkEquipment.es.Connection.Name = this.es.Connection.Name;
						// Registering the parent as a pre-save object lets ApplyPreSaveKeys pick
						// up its key during save.
						this.SetPreSave("UpToEquipmentByFkEquipment", _UpToEquipmentByFkEquipment);
						_UpToEquipmentByFkEquipment.Query.Where(_UpToEquipmentByFkEquipment.Query.EquipmentGUID == this.FkEquipment);
						_UpToEquipmentByFkEquipment.Query.Load();
					}
				}

				return _UpToEquipmentByFkEquipment;
			}
			
			set
			{
				// Any earlier registration is removed first, so a replaced or cleared parent is no
				// longer tied to this save.
				this.RemovePreSave("UpToEquipmentByFkEquipment");
				

				if(value == null)
				{
					// Assigning null clears the foreign key as well as the cached parent.
					this.FkEquipment = default(System.Guid?);
					_UpToEquipmentByFkEquipment = null;
				}
				else
				{
					this.FkEquipment = value.EquipmentGUID;
					_UpToEquipmentByFkEquipment = value;
					this.SetPreSave("UpToEquipmentByFkEquipment", _UpToEquipmentByFkEquipment);
				}
				
			}
		}

		protected override EntitySpaces.Core.esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			EntitySpaces.Core.esEntityCollectionBase coll = null;

			switch (name)
			{
				case "IORelationsCollectionByFkOuputs":
					break;

				default:
					break;
			}
					
			return coll;
		}

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrement keys
		/// from the database after a save.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows are skipped. Otherwise FkEquipment is refreshed from the parent's
			// EquipmentGUID, which may have changed while the parent was saved.
			if(!this.es.IsDeleted)
			{
				if(this._UpToEquipmentByFkEquipment != null)
				{
					this.FkEquipment = this._UpToEquipmentByFkEquipment.EquipmentGUID;
				}
			}
		}

		private void Apply(esEntityCollectionBase coll, string key, object value)
		{
			foreach(esEntity e in coll)
			{
				if(e.es.IsAdded)
				{
					e.SetProperty(key, value);
				}
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrement keys
		/// from the database after a save.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}

		public string TagString
		{
			get
			{
				return tagString;
			}
			set
			{
				this.tagString = value;
			}
		}

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				this.isSelected = value;
			}
		}

		public int Order
		{
			get
			{
				return order;
			}
			set
			{
				this.order = value;
			}
		}

		public string CableNumber
		{
			get
			{
				return cableNumber;
			}
			set
			{
				this.cableNumber = value;
			}
		}

		public string Destination
		{
			get
			{
				return destination;
			}
			set
			{
				this.destination = value;
			}
		}

		public bool IsAssigned
		{
			get
			{
				return isAssigned;
			}
			set
			{
				this.isAssigned = value;
			}
		}

		public int CktOrdinal { get; set; }

		public int CktStrand { get; set; }

		public string Status { get; set; }

		/// <summary>
		/// For example, Name "Out1", Conn "XLR" and Type "Analog" give "Out1 | XLR | Analog".
		/// </summary>
		public string FullName
		{
			get
			{
				return string.Format("{0} | {1} | {2}", this.Name, this.Conn, this.Type);
			}
		}

		/// <summary>
		/// Each name string must match a property on this class exactly, with the listed type, for
		/// the descriptor to bind to it.
		/// </summary>
		protected override List<esPropertyDescriptor> GetLocalBindingProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			props.Add(new esPropertyDescriptor(this, "IsSelected", typeof(System.Boolean)));
			props.Add(new esPropertyDescriptor(this, "Order", typeof(System.Int32)));
			props.Add(new esPropertyDescriptor(this, "TagString", typeof(System.String)));
			props.Add(new esPropertyDescriptor(this, "CableNumber", typeof(System.String)));
			props.Add(new esPropertyDescriptor(this, "Destination", typeof(System.String)));
			props.Add(new esPropertyDescriptor(this, "IsAssigned", typeof(System.Boolean)));
			props.Add(new esPropertyDescriptor(this, "CktOrdinal", typeof(System.Int32)));
			props.Add(new esPropertyDescriptor(this, "CktStrand", typeof(System.Int32)));
			props.Add(new esPropertyDescriptor(this, "FullName", typeof(System.String)));
			props.Add(new esPropertyDescriptor(this, "Status", typeof(System.String)));

			return props;
		}

		public enum ToStringModes
		{
			Name,
			FullName
		}

		/// <summary>
		/// New instances show only Name until the mode is changed.
		/// </summary>
		public ToStringModes ToStringMode { get; set; } = ToStringModes.Name;

		/// <summary>
		/// Any enum value other than Name falls back to FullName.
		/// </summary>
		public override string ToString()
		{
			switch (ToStringMode)
			{
				case ToStringModes.Name:
					return string.Format("{0}", this.Name);
				case ToStringModes.FullName:
					return string.Format("{0}", this.FullName);
				default:
					return string.Format("{0}", this.FullName);
			}
		}

		#region IConvertible

		/// <summary>
		/// Every IConvertible member except ToString throws NotImplementedException.
		/// </summary>
		TypeCode IConvertible.GetTypeCode()
		{
			throw new NotImplementedException();
		}

		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		int IConvertible.ToInt32(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		long IConvertible.ToInt64(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		float IConvertible.ToSingle(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Follows the same mode rules as ToString() and ignores the provider; the two switches
		/// must be kept in step.
		/// </summary>
		string IConvertible.ToString(IFormatProvider provider)
		{
			switch (ToStringMode)
			{
				case ToStringModes.Name:
					return string.Format("{0}", this.Name);
				case ToStringModes.FullName:
					return string.Format("{0}", this.FullName);
				default:
					return string.Format("{0}", this.FullName);
			}
		}

		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			throw new NotImplementedException();
		}
		#endregion
	}
}
