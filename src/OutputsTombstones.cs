/*
 * Entity and collection for rows that record deleted outputs: each row's own Id, the deleted
 * output's key in DeletedPK, and DeletedDate. The tests expect a collection save to write one such
 * row for each output marked deleted.
 */
using EntitySpaces.Core;

namespace AldaVio.GlobalDataAccess
{
	/// <summary>
	/// A record of a deleted output: its key and when it was deleted.
	/// </summary>
	public class OutputsTombstones : esEntity
	{
		/// <summary>
		/// Id is listed first, so Save stores each row under its Id, not under DeletedPK.
		/// </summary>
		public OutputsTombstones() : base("OutputsTombstones", "Id", "DeletedPK", "DeletedDate")
		{
		}

		public System.Guid? Id
		{
			get
			{
				return (System.Guid?)this.GetColumn("Id");
			}
			set
			{
				this.SetProperty("Id", value);
			}
		}

		public System.Guid? DeletedPK
		{
			get
			{
				return (System.Guid?)this.GetColumn("DeletedPK");
			}
			set
			{
				this.SetProperty("DeletedPK", value);
			}
		}

		public System.DateTime? DeletedDate
		{
			get
			{
				return (System.DateTime?)this.GetColumn("DeletedDate");
			}
			set
			{
				this.SetProperty("DeletedDate", value);
			}
		}

		public override esEntity CreateInstance()
		{
			return new OutputsTombstones();
		}
	}

	public class OutputsTombstonesCollection : esEntityCollection<OutputsTombstones>
	{
	}
}
