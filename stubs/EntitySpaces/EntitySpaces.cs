// Stand-in for the EntitySpaces ORM, which no registry serves: only the members this project calls.
// Rows are kept in memory, one store per connection name and table, in place of the database server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EntitySpaces.Core;
using Rows = System.Collections.Generic.Dictionary<object, System.Collections.Generic.Dictionary<string, object>>;

namespace EntitySpaces.Interfaces
{
	public enum esSqlAccessType
	{
		DynamicSQL,
		StoredProcedure
	}

	public class esConnection
	{
		public string Name { get; set; }
	}
}

namespace EntitySpaces.DynamicQuery
{
	public class esComparison
	{
		internal string Column;
		internal object Value;
	}

	public class esQueryItem
	{
		private readonly string column;

		public esQueryItem(string column)
		{
			this.column = column;
		}

		public static esComparison operator ==(esQueryItem item, object value)
		{
			return new esComparison { Column = item.column, Value = value };
		}

		/// <summary>
		/// This overload always throws NotSupportedException, whereas EntitySpaces builds a
		/// not-equal comparison from it.
		/// </summary>
		public static esComparison operator !=(esQueryItem item, object value)
		{
			throw new NotSupportedException();
		}
	}

	public class esDynamicQuery
	{
		private readonly esEntity entity;
		private readonly List<esComparison> conditions = new List<esComparison>();

		public esDynamicQuery(esEntity entity)
		{
			this.entity = entity;
		}

		public esDynamicQuery Where(params esComparison[] items)
		{
			this.conditions.AddRange(items);
			return this;
		}

		// Fills the entity from the first stored row that meets every condition.
		public bool Load()
		{
			foreach (Dictionary<string, object> row in this.entity.Rows().Values)
			{
				if (this.conditions.All(c => object.Equals(row[c.Column], c.Value)))
				{
					this.entity.Fill(row);
					return true;
				}
			}
			return false;
		}
	}
}

namespace EntitySpaces.Core
{
	using EntitySpaces.Interfaces;

	public static class esDataStore
	{
		private static readonly Dictionary<string, Rows> tables = new Dictionary<string, Rows>();

		// The stored rows of a table, by primary key.
		public static Rows Table(string connectionName, string table)
		{
			string name = connectionName + "/" + table;
			if (!tables.ContainsKey(name))
			{
				tables[name] = new Rows();
			}
			return tables[name];
		}
	}

	internal enum esDataRowState
	{
		Added,
		Unchanged,
		Modified,
		Deleted
	}

	public class esEntityState
	{
		internal esDataRowState RowState = esDataRowState.Added;

		public bool IsLazyLoadDisabled { get; set; }

		public esConnection Connection { get; } = new esConnection();

		public bool IsAdded
		{
			get { return this.RowState == esDataRowState.Added; }
		}

		public bool IsDeleted
		{
			get { return this.RowState == esDataRowState.Deleted; }
		}
	}

	public class esEntityDebuggerView
	{
		public string Property;
		public object Value;
	}

	public abstract class esEntity
	{
		private readonly string table;
		internal readonly string[] columns;
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private readonly Dictionary<string, esEntity> preSaves = new Dictionary<string, esEntity>();
		internal esEntityCollectionBase collection;

		/// <param name="columns">The stored columns, the primary key first.</param>
		protected esEntity(string table, params string[] columns)
		{
			this.table = table;
			this.columns = columns;
		}

		public esEntityState es { get; } = new esEntityState();

		public abstract esEntity CreateInstance();

		protected virtual esEntityDebuggerView[] Debug
		{
			get { return this.columns.Select(c => new esEntityDebuggerView { Property = c, Value = this.GetColumn(c) }).ToArray(); }
		}

		protected object GetColumn(string name)
		{
			object value;
			this.values.TryGetValue(name, out value);
			return value;
		}

		public void SetProperty(string name, object value)
		{
			this.values[name] = value;
			if (this.es.RowState == esDataRowState.Unchanged)
			{
				this.es.RowState = esDataRowState.Modified;
			}
		}

		public void AcceptChanges()
		{
			this.es.RowState = esDataRowState.Unchanged;
		}

		public esEntityCollectionBase GetCollection()
		{
			return this.collection;
		}

		// An entity in a collection leaves it; the collection's Save deletes its row.
		public virtual void MarkAsDeleted()
		{
			this.es.RowState = esDataRowState.Deleted;
			if (this.collection != null)
			{
				this.collection.Remove(this);
			}
		}

		protected void SetPreSave(string name, esEntity entity)
		{
			this.preSaves[name] = entity;
		}

		protected void RemovePreSave(string name)
		{
			this.preSaves.Remove(name);
		}

		public void Save()
		{
			this.Save(esSqlAccessType.DynamicSQL);
		}

		// There are no stored procedures here: both access types run the same row operations.
		public void Save(esSqlAccessType sqlAccessType)
		{
			foreach (esEntity entity in this.preSaves.Values)
			{
				entity.Save(sqlAccessType);
			}
			this.ApplyPreSaveKeys();
			if (this.es.IsDeleted)
			{
				this.Rows().Remove(this.GetColumn(this.columns[0]));
			}
			else if (this.es.RowState != esDataRowState.Unchanged)
			{
				// A GUID key still null on insert gets a new GUID, as the database's default would.
				if (this.GetColumn(this.columns[0]) == null)
				{
					this.values[this.columns[0]] = Guid.NewGuid();
				}
				this.Rows()[this.GetColumn(this.columns[0])] = new Dictionary<string, object>(this.values);
			}
			this.ApplyPostSaveKeys();
			this.AcceptChanges();
		}

		internal Rows Rows()
		{
			return esDataStore.Table(this.es.Connection.Name, this.table);
		}

		internal void Fill(Dictionary<string, object> row)
		{
			foreach (string column in this.columns)
			{
				this.values[column] = row[column];
			}
			this.AcceptChanges();
		}

		protected virtual esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			return null;
		}

		protected virtual List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			return null;
		}

		protected internal virtual List<esPropertyDescriptor> GetLocalBindingProperties()
		{
			return new List<esPropertyDescriptor>();
		}

		protected virtual void ApplyPreSaveKeys()
		{
		}

		protected virtual void ApplyPostSaveKeys()
		{
		}
	}

	public abstract class esEntityCollectionBase : IEnumerable
	{
		internal readonly List<esEntity> entities = new List<esEntity>();
		private readonly List<esEntity> deleted = new List<esEntity>();

		internal void Remove(esEntity entity)
		{
			this.entities.Remove(entity);
			this.deleted.Add(entity);
		}

		// Deletes the rows of the entities marked deleted, then saves the others.
		public virtual void Save()
		{
			foreach (esEntity entity in this.deleted.Concat(this.entities))
			{
				entity.Save();
			}
			this.deleted.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return this.entities.GetEnumerator();
		}
	}

	public class esEntityCollection<T> : esEntityCollectionBase, ITypedList where T : esEntity, new()
	{
		private readonly T prototype = new T();

		public T AddNew()
		{
			T entity = (T)this.prototype.CreateInstance();
			entity.collection = this;
			this.entities.Add(entity);
			return entity;
		}

		// What a bound grid shows: the stored columns, then the entity's local binding properties.
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			List<esPropertyDescriptor> props = this.prototype.columns.Select(c => new esPropertyDescriptor(this.prototype, c, typeof(T).GetProperty(c).PropertyType)).ToList();
			props.AddRange(this.prototype.GetLocalBindingProperties());
			return new PropertyDescriptorCollection(props.ToArray());
		}

		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return typeof(T).Name;
		}
	}

	// Reads and writes the named property of an entity.
	public class esPropertyDescriptor : PropertyDescriptor
	{
		private readonly System.Reflection.PropertyInfo property;
		private readonly Type propertyType;

		public esPropertyDescriptor(object containedObject, string name, Type propertyType) : base(name, null)
		{
			this.property = containedObject.GetType().GetProperty(name);
			this.propertyType = propertyType;
		}

		public override Type ComponentType
		{
			get { return this.property.DeclaringType; }
		}

		public override Type PropertyType
		{
			get { return this.propertyType; }
		}

		public override bool IsReadOnly
		{
			get { return !this.property.CanWrite; }
		}

		public override object GetValue(object component)
		{
			return this.property.GetValue(component);
		}

		public override void SetValue(object component, object value)
		{
			this.property.SetValue(component, value);
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override void ResetValue(object component)
		{
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
