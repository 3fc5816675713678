/*
 * Adds three outputs to a collection and prints each in full-name mode. It saves them, deletes the
 * first by its key, then lists the names still stored.
 */
using System;
using AldaVio.GlobalDataAccess;
using EntitySpaces.Core;

OutputsCollection outputs = new OutputsCollection();
Outputs first = null;
foreach (string name in new[] { "Out1", "Out2", "Out3" })
{
	Outputs output = outputs.AddNew();
	output.Name = name;
	output.Conn = "XLR";
	output.Type = "Line";
	output.ToStringMode = Outputs.ToStringModes.FullName;
	Console.WriteLine(output);
	first = first ?? output;
}
outputs.Save();

Outputs.Delete(first.OutputGUID.Value);
Console.WriteLine("Left in the store after deleting " + first.Name + ":");
foreach (var row in esDataStore.Table(null, "Outputs").Values)
{
	Console.WriteLine(row["Name"]);
}
