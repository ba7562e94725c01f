// Stand-in for the game's server and CDN: the server's read of data/CSV (the same tables the
// client loads), rows by table name and first-column key, cells by header name.
namespace StubServer;

public sealed class Row
{
	readonly Dictionary<string, int> _head;
	readonly string[] _cells;

	public Row(Dictionary<string, int> head, string[] cells)
	{
		_head = head;
		_cells = cells;
	}

	public string Key => _cells[0];
	public string S(string col) => _head.TryGetValue(col, out int i) && i < _cells.Length ? _cells[i] : "";
	public int I(string col) => int.TryParse(S(col), out int v) ? v : 0;
}

public sealed class Tables
{
	readonly Dictionary<string, List<Row>> _tables = new Dictionary<string, List<Row>>();

	public Tables(string csvDir)
	{
		foreach (string file in Directory.GetFiles(csvDir, "*.csv")) {
			string[] lines = File.ReadAllText(file).Split('\n').Select(l => l.Split('\r')[0]).Where(l => l.Length > 0).ToArray();
			if (lines.Length == 0) continue;
			var head = new Dictionary<string, int>();
			string[] names = lines[0].Split(',');
			for (int i = 0; i < names.Length; ++i) head.TryAdd(names[i], i);
			_tables[Path.GetFileNameWithoutExtension(file)] = lines.Skip(1).Select(l => new Row(head, l.Split(','))).ToList();
		}
	}

	public IReadOnlyList<Row> Rows(string table) => _tables.TryGetValue(table, out var rows) ? rows : new List<Row>();
	public Row Get(string table, object key) => Rows(table).FirstOrDefault(r => r.Key == key.ToString());

	/// <summary>One row drawn by the weights of its column chance (weight 0 never); null when no row weighs.</summary>
	public static Row Pick(IEnumerable<Row> rows, string chance)
	{
		var list = rows.Where(r => r.I(chance) > 0).ToList();
		int roll = Random.Shared.Next(Math.Max(1, list.Sum(r => r.I(chance))));
		foreach (var r in list)
			if ((roll -= r.I(chance)) < 0) return r;
		return null;
	}
}
