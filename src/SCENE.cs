/// <summary>
/// Scene ids. Each value is the scene's build-settings index, as UILoading loads it with
/// Application.LoadLevelAsync((int)scene); 0 (init) and 2 (download) are only loaded by literal.
/// </summary>
public class SCENE
{
	public enum eScene
	{
		TITLE				= 1,
		PROLOGUE			= 3,
		TUTORIAL			= 4,
		TOWN				= 5,
		SCENARIO			= 6,
		BATTLESTAGE			= 7,
		BOSS				= 8,
		ARENA				= 9,
		SPECIAL_SCENARIO	= 10,
		EPILOGUE			= 11,
	}
}

/// <summary>
/// Additive direction scenes of the rune screens, next to the card direction scenes 12-15 and 18.
/// </summary>
public enum LOBBY_INDEX
{
	RUNE_OPEN_UI	= 16,
	RUNE_MIX_DIR	= 17,
}
