/*
 * xUnit tests of Outputs against the static, shared in-memory row store. Each test writes rows
 * through entities or collections, then reads the store by table and key to check deletes,
 * tombstones, display text, grid properties, per-connection parent loading, parent-first saving
 * and serialization. Checks look up only the keys the test itself created, so rows left by other
 * tests do not matter.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using AldaVio.GlobalDataAccess;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Xunit;

public class OutputsTests
{
	/// <summary>
	/// Saves on the default connection, whose name is null, so the row lands where Table(null, ...)
	/// reads, and Save gives it its GUID key.
	/// </summary>
	private static Outputs Stored(string name)
	{
		Outputs output = new Outputs();
		output.Name = name;
		output.Conn = "XLR";
		output.Type = "Line";
		output.Save();
		return output;
	}

	[Fact]
	public void DeleteByKeyRemovesOnlyThatRowWithoutTombstone()
	{
		Outputs kept = Stored("Kept"), first = Stored("A"), second = Stored("B");
		Outputs.Delete(first.OutputGUID.Value);
		Outputs.Delete(second.OutputGUID.Value, esSqlAccessType.StoredProcedure);
		var rows = esDataStore.Table(null, "Outputs");
		Assert.False(rows.ContainsKey(first.OutputGUID.Value));
		Assert.False(rows.ContainsKey(second.OutputGUID.Value));
		Assert.Equal("Kept", rows[kept.OutputGUID.Value]["Name"]);
		// Deleting by key must leave no tombstone; only collection deletes record one.
		Assert.DoesNotContain(esDataStore.Table(null, "OutputsTombstones").Values, r => first.OutputGUID.Equals(r["DeletedPK"]));
	}

	[Fact]
	public void DisplayTextFollowsTheMode()
	{
		Outputs output = Stored("Out1");
		Assert.Equal("Out1 | XLR | Line", output.FullName);
		Assert.Equal("Out1", output.ToString());
		Assert.Equal("Out1", Convert.ToString(output));
		output.ToStringMode = Outputs.ToStringModes.FullName;
		Assert.Equal("Out1 | XLR | Line", output.ToString());
		Assert.Equal("Out1 | XLR | Line", Convert.ToString(output));
	}

	[Fact]
	public void DeletingFromACollectionStoresATombstone()
	{
		OutputsCollection outputs = new OutputsCollection();
		Outputs kept = outputs.AddNew();
		Outputs gone = outputs.AddNew();
		outputs.Save();
		// Taken after the first save and before the delete, so the tombstone's DeletedDate must
		// fall between this reading and the assertion's own DateTime.Now.
		DateTime before = DateTime.Now;
		// The test expects gone to leave the collection, with its row removed only by the next
		// Save.
		gone.MarkAsDeleted();
		outputs.Save();
		var rows = esDataStore.Table(null, "Outputs");
		Assert.False(rows.ContainsKey(gone.OutputGUID.Value));
		Assert.True(rows.ContainsKey(kept.OutputGUID.Value));
		Assert.Equal(new[] { kept }, outputs.Cast<Outputs>());
		var tombstone = Assert.Single(esDataStore.Table(null, "OutputsTombstones").Values, r => gone.OutputGUID.Equals(r["DeletedPK"]));
		Assert.InRange((DateTime)tombstone["DeletedDate"], before, DateTime.Now);
	}

	[Fact]
	public void GridSeesColumnsAndUiProperties()
	{
		OutputsCollection outputs = new OutputsCollection();
		Outputs output = outputs.AddNew();
		output.Name = "Out1";
		output.Conn = "XLR";
		output.Type = "Line";
		outputs.Save();
		PropertyDescriptorCollection props = ((ITypedList)outputs).GetItemProperties(null);
		// Expected order: the five stored columns as esOutputs lists them, then the ten properties
		// Outputs adds through GetLocalBindingProperties.
		Assert.Equal(new[] { "OutputGUID", "FkEquipment", "Name", "Conn", "Type", "IsSelected", "Order", "TagString", "CableNumber", "Destination", "IsAssigned", "CktOrdinal", "CktStrand", "FullName", "Status" }, props.Cast<PropertyDescriptor>().Select(p => p.Name));
		Assert.Equal("Out1 | XLR | Line", props["FullName"].GetValue(output));
		// Descriptors write through reflection to the Outputs property itself, so the value shows
		// on the entity.
		props["IsSelected"].SetValue(output, true);
		props["CableNumber"].SetValue(output, "C7");
		Assert.True(output.IsSelected);
		Assert.Equal("C7", props["CableNumber"].GetValue(output));
	}

	[Fact]
	public void ParentLoadsOnTheOutputsOwnConnection()
	{
		Equipment here = new Equipment();
		here.Save();
		Equipment there = new Equipment();
		there.es.Connection.Name = "Other";
		there.Save();
		Outputs output = new Outputs();
		Assert.Null(output.UpToEquipmentByFkEquipment);
		output.FkEquipment = here.EquipmentGUID;
		Assert.Equal(here.EquipmentGUID, output.UpToEquipmentByFkEquipment.EquipmentGUID);
		output = new Outputs();
		output.FkEquipment = there.EquipmentGUID;
		// That row was saved on the Other connection, so from the default connection the parent is
		// expected as an empty Equipment with no key, not as null.
		Assert.Null(output.UpToEquipmentByFkEquipment.EquipmentGUID);
		output = new Outputs();
		output.es.Connection.Name = "Other";
		output.FkEquipment = there.EquipmentGUID;
		output.es.IsLazyLoadDisabled = true;
		// With lazy load disabled, no parent is fetched even though the key is set.
		Assert.Null(output.UpToEquipmentByFkEquipment);
		output.es.IsLazyLoadDisabled = false;
		// Once lazy load is re-enabled, the parent loads from the Other store, which is the
		// output's own connection.
		Assert.Equal(there.EquipmentGUID, output.UpToEquipmentByFkEquipment.EquipmentGUID);
	}

	[Fact]
	public void NewParentIsSavedFirstAndItsKeyStored()
	{
		Equipment parent = new Equipment();
		Outputs output = new Outputs();
		output.UpToEquipmentByFkEquipment = parent;
		// The parent has no key yet, so Save must save it first to get a GUID and copy that into
		// FkEquipment before writing the output row.
		output.Save();
		Assert.True(esDataStore.Table(null, "Equipment").ContainsKey(parent.EquipmentGUID.Value));
		Assert.Equal(parent.EquipmentGUID, esDataStore.Table(null, "Outputs")[output.OutputGUID.Value]["FkEquipment"]);
		output.UpToEquipmentByFkEquipment = null;
		// Clearing the parent is expected to clear the foreign key as well.
		Assert.Null(output.FkEquipment);
	}

	[Fact]
	public void ProxyStubAndXmlCarryTheColumns()
	{
		Outputs output = Stored("Out1");
		output.FkEquipment = Guid.NewGuid();
		OutputsProxyStub stub = output;
		DataContractSerializer serializer = new DataContractSerializer(typeof(OutputsProxyStub));
		MemoryStream stream = new MemoryStream();
		serializer.WriteObject(stream, stub);
		stream.Position = 0;
		OutputsProxyStub read = (OutputsProxyStub)serializer.ReadObject(stream);
		Assert.Equal(new object[] { output.OutputGUID, output.FkEquipment, "Out1", "XLR", "Line" }, new object[] { read.OutputGUID, read.FkEquipment, read.Name, read.Conn, read.Type });
		StringWriter writer = new StringWriter();
		new XmlSerializer(typeof(Outputs)).Serialize(writer, output);
		string xml = writer.ToString();
		Assert.Contains("<Outputs ", xml);
		// Concatenating the Guid? uses its default hyphenated form, the same text XmlSerializer
		// writes for a Guid.
		Assert.Contains("<FkEquipment>" + output.FkEquipment + "</FkEquipment>", xml);
		Assert.DoesNotContain("UpTo", xml);
	}
}
