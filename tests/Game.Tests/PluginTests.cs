/*
 * Checks that PBXDictionary<T>, built from a raw dictionary, keeps only the entries whose isa
 * equals T's own name, in their original order. It also checks that Append and Add both throw
 * ArgumentException on a key already present.
 */
using System;
using UnityEditor.XCodeEditor;
using Xunit;

public class PluginTests
{
	/// <summary>
	/// A raw project entry holding only its isa key.
	/// </summary>
	static PBXDictionary Entry(string isa)
	{
		var e = new PBXDictionary();
		e["isa"] = isa;
		return e;
	}

	[Fact]
	public void TypedDictionariesTakeTheObjectsOfTheirIsaAndRefuseADuplicateGuid()
	{
		var objects = new PBXDictionary { { "A1", Entry("PBXSourcesBuildPhase") }, { "B2", Entry("PBXResourcesBuildPhase") }, { "C3", Entry("PBXSourcesBuildPhase") } };
		var sources = new PBXDictionary<PBXSourcesBuildPhase>(objects);
		Assert.Equal(new[] { "A1", "C3" }, sources.Keys);
		Assert.IsType<PBXResourcesBuildPhase>(Assert.Single(new PBXDictionary<PBXResourcesBuildPhase>(objects)).Value);
		Assert.Empty(new PBXDictionary<PBXBuildPhase>(objects));	// the isa names the class itself, not a base

		sources.Add(new PBXSourcesBuildPhase("D4", Entry("PBXSourcesBuildPhase")));
		Assert.Equal(new[] { "A1", "C3", "D4" }, sources.Keys);
		var project = new PBXDictionary();
		project.Append(sources);
		Assert.Same(sources["D4"], project["D4"]);
		// Appending the same keys a second time throws.
		Assert.Throws<ArgumentException>(() => project.Append(sources));
		// Adding an entry under the existing key "A1" throws.
		Assert.Throws<ArgumentException>(() => sources.Add(new PBXSourcesBuildPhase("A1", Entry("PBXSourcesBuildPhase"))));
	}
}
