/*
 * Maps the Equipment table to an entity whose only column, EquipmentGUID, is its key. It also
 * gives the entity a query whose column item names that key for comparisons.
 */
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace AldaVio.GlobalDataAccess
{
	public class Equipment : esEntity
	{
		private EquipmentQuery query;

		public Equipment() : base("Equipment", "EquipmentGUID")
		{
		}

		public System.Guid? EquipmentGUID
		{
			get
			{
				return (System.Guid?)this.GetColumn("EquipmentGUID");
			}
			set
			{
				this.SetProperty("EquipmentGUID", value);
			}
		}

		public EquipmentQuery Query
		{
			get
			{
				// The query is made on first use and kept, so every read of Query on one entity
				// returns the same object.
				if (this.query == null)
				{
					this.query = new EquipmentQuery(this);
				}
				return this.query;
			}
		}

		public override esEntity CreateInstance()
		{
			return new Equipment();
		}
	}

	public class EquipmentQuery : esDynamicQuery
	{
		public EquipmentQuery(Equipment entity) : base(entity)
		{
		}

		public esQueryItem EquipmentGUID
		{
			get
			{
				return new esQueryItem("EquipmentGUID");
			}
		}
	}
}
