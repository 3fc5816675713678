/*
 * Column layer of Outputs, with its collection and a serializable copy of its columns. Each
 * property reads or writes one named column in the entity's value store. OutputsCollection saves
 * the outputs before the tombstones it holds. OutputsProxyStub copies the five column values so
 * that DataContractSerializer can carry them.
 */
using System.Runtime.Serialization;
using EntitySpaces.Core;

namespace AldaVio.GlobalDataAccess
{
	/// <summary>
	/// Generated base of Outputs: its stored columns, OutputGUID the primary key.
	/// </summary>
	public abstract class esOutputs : esEntity
	{
		protected Equipment _UpToEquipmentByFkEquipment;

		/// <summary>
		/// OutputGUID comes first, so Save keys rows by it; a bound grid also lists the columns in
		/// this order.
		/// </summary>
		protected esOutputs() : base("Outputs", "OutputGUID", "FkEquipment", "Name", "Conn", "Type")
		{
		}

		public System.Guid? OutputGUID
		{
			get
			{
				return (System.Guid?)this.GetColumn("OutputGUID");
			}
			set
			{
				this.SetProperty("OutputGUID", value);
			}
		}

		public System.Guid? FkEquipment
		{
			get
			{
				return (System.Guid?)this.GetColumn("FkEquipment");
			}
			set
			{
				this.SetProperty("FkEquipment", value);
			}
		}

		public string Name
		{
			get
			{
				return (string)this.GetColumn("Name");
			}
			set
			{
				this.SetProperty("Name", value);
			}
		}

		public string Conn
		{
			get
			{
				return (string)this.GetColumn("Conn");
			}
			set
			{
				this.SetProperty("Conn", value);
			}
		}

		public string Type
		{
			get
			{
				return (string)this.GetColumn("Type");
			}
			set
			{
				this.SetProperty("Type", value);
			}
		}
	}

	public class OutputsCollection : esEntityCollection<Outputs>
	{
		private OutputsTombstonesCollection tombstones;

		public OutputsTombstonesCollection GetTombstonesCollection()
		{
			if (this.tombstones == null)
			{
				this.tombstones = new OutputsTombstonesCollection();
			}
			return this.tombstones;
		}

		/// <summary>
		/// Saves the outputs, then the tombstones of those deleted.
		/// </summary>
		public override void Save()
		{
			// Outputs are saved first, so the rows of members marked deleted are removed before
			// their tombstones are written.
			base.Save();
			this.GetTombstonesCollection().Save();
		}
	}

	[DataContract]
	public class OutputsProxyStub
	{
		public OutputsProxyStub(Outputs entity)
		{
			this.OutputGUID = entity.OutputGUID;
			this.FkEquipment = entity.FkEquipment;
			this.Name = entity.Name;
			this.Conn = entity.Conn;
			this.Type = entity.Type;
		}

		/// <summary>
		/// DataContractSerializer writes only members marked DataMember. It builds read objects
		/// without calling a constructor, so the lack of a parameterless constructor does not block
		/// reading.
		/// </summary>
		[DataMember]
		public System.Guid? OutputGUID { get; set; }

		[DataMember]
		public System.Guid? FkEquipment { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Conn { get; set; }

		[DataMember]
		public string Type { get; set; }
	}
}
