using System.Collections.Generic;
using UnityEditor.XCodeEditor;
using Xunit;

public class PluginTests
{
	static void Start() { TestGame.Reset(); }

	[Fact]
	public void BuildInfoReadsBuildText()
	{
		Start();
		Assert.Equal(1L, BuildInfo._SERVER_VERSION);
		Assert.Equal("1.0", BuildInfo._GAME_VERSION);
		Assert.Equal(0L, BuildInfo._SERVER_TYPE);
	}

	[Fact]
	public void JsonHelpersReadNestedDocuments()
	{
		string doc = "{\"name\":\"Kai\",\"lv\":3,\"deck\":{\"cards\":[7,2.5,\"x\",true,null,{\"id\":9}]}}";
		var d = doc.jsonDeserialize();
		var cards = (List<object>)((Dictionary<string, object>)d["deck"])["cards"];
		Assert.Equal(new object[] { 7L, 2.5, "x", true, null }, cards.GetRange(0, 5));
		Assert.Equal(9L, ((Dictionary<string, object>)cards[5])["id"]);
		Assert.Equal("Kai", doc.jsonDeserialize("name"));
		Assert.Equal(string.Empty, doc.jsonDeserialize("none"));
		Assert.Null(doc.jsonDeserialize("lv"));
		Assert.Null("[1,2]".jsonDeserialize());
		Assert.Null("{\"a\":".jsonDeserialize());
	}

	static PBXDictionary Entry(string isa)
	{
		var e = new PBXDictionary();
		e["isa"] = isa;
		return e;
	}

	[Fact]
	public void BuildPhasesComeFromObjectsByIsa()
	{
		var objects = new PBXDictionary { { "A1", Entry("PBXSourcesBuildPhase") }, { "B2", Entry("PBXResourcesBuildPhase") }, { "C3", Entry("PBXSourcesBuildPhase") } };
		var phases = new PBXDictionary<PBXSourcesBuildPhase>(objects);
		Assert.Equal(new[] { "A1", "C3" }, phases.Keys);
		Assert.Equal("C3", phases["C3"].guid);
		Assert.Same(objects["A1"], phases["A1"].data);
		phases.Append(new PBXDictionary<PBXSourcesBuildPhase>(new PBXDictionary { { "D4", Entry("PBXSourcesBuildPhase") } }));
		Assert.Equal(3, phases.Count);
		Assert.Equal("D4", phases["D4"].guid);
	}
}
