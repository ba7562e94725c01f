using UnityEngine;
using System.Collections.Generic;

public class DEFINE
{
    #region Vector / Code

    public const float HEIGHT_CENTER = -180F;
    public const float HEIGHT_UNIT_CENTER = HEIGHT_CENTER - 30F;
    public const float HEIGHT_OBJECT_CENTER = HEIGHT_CENTER - 10F;
    public const float HEIGHT_SPELL_CENTER = HEIGHT_CENTER - 20F;
#if NO_COLLIDER_MODE
	public const float HEIGHT_BOSS_CENTER = HEIGHT_CENTER - 20F;
#else 
	public const float HEIGHT_BOSS_CENTER = HEIGHT_CENTER - 40F;
#endif
	public const float HEIGHT_HERO_CENTER = HEIGHT_CENTER - 30f;



    public static int MAX_HAND_CARD_COUNT = 6;
    public static int MAX_SACRIFICE_COUNT = 5;
    public static int MAX_EQUIP_COUNT = 6;
    public static int MAX_CARD_LIMIT = 200;

	public const float DEFAULT_REVIVAL_TIME = 10f;
    public const float DEFAULT_REVIVAL_ADD_TIME = 5f;

	public static Vector2 CARD_SIZE = new Vector2( 100F, 140F );           

    public enum eTargetType
    {
        MINE_ENEMY = 0,         // 내 적          ( 레인에 따라 좌,우측 공격 )
        MINE_ALLIANCE,          // 내 아군        ( 레인에 따라 좌,우측 공격 )
        FIRST_ENEMY,            // 가장 처음 발견하는 적
        FIRST_ALLIANCE,         // 가장 처음 발견하는 아군
        TARGETING,              // 현재 타겟팅 중인 적               
        ME,                     // 자기 자신
        MINE_FOWARD_NEAR_ENEMY, // 내 진행 방향 기준 , 가까운 적
        MINE_FOWARD_FAR_ENEMY,  // 내 진행 방향 기준 , 먼 적
        HERO,                   // 아군 영웅
    };

    public enum eAlliance
    {
        LEFT = 0,       // 좌측
        RIGHT = 1,      // 우측
    };

    public enum eElemental
    {
        Fire = 1,
        Earth = 2,
        Water = 3,
    };

    public enum eArenaWaveType
    {
        Enemy = 0,      // 1 is the boss wave (MainLoopArenaStage)
    };

	public enum eDefeatTerms
	{
		NONE			= 0,
		HERO_DEAD	= 1,
		UNIT_DEAD		= 2,
		TIME_LIMIT		= 3,
	};

	public enum eVictoryTerms
	{
		NONE			= 0,
		WAVE_DEFENCE	= 1,
		UNIT_KILL		= 2,
		TIME_LIMIT		= 3,
	};

	public enum eBattleStageType
	{
		NORMAL		= 0,
		BOSS		= 1,
	};

	public enum eGameMode
	{
		UNKNOWN			= 0,
		WAVE_MODE		= 1,
		OFFENCE_MODE	= 2,
		HERO_SURVIVAL	= 3,
	};

	public enum eCardType
	{
		UNKNOWN		= 0,
		UNIT		= 1,
		SPELL		= 2,
		OBJECT		= 3,
		EXP			= 11,
	};
	

	public static Vector3 Direction(eAlliance a)
    {
        switch (a)
        {
            case DEFINE.eAlliance.LEFT: return Vector3.right; 
            case DEFINE.eAlliance.RIGHT: return Vector3.left;
        }
        return Vector3.zero;
    }

    #endregion ENUM

    #region State
    public enum eDataType
    {
        UNIT = 1,
        SPELL,
        OBJECT,
        OBJECT_NON,
        BOSS_UNIT,
		BULLET,
		DUMMY		= 99,
    }

	public static bool IsHpBar( eDataType t )
	{
		switch( t )
		{
			case eDataType.UNIT: case eDataType.OBJECT: case eDataType.BOSS_UNIT:	return true;
		}

		return false;
	}

    public static bool IsObject(eDataType t)
    {
        switch (t)
        { 
            case eDataType.OBJECT: case eDataType.OBJECT_NON: return true; 
        }
        return false;
    }

    public static bool IsTargeting(eDataType t)
    {
        switch (t)
        {
            case eDataType.UNIT: case eDataType.OBJECT: case eDataType.BOSS_UNIT: case eDataType.DUMMY: return true;
        }
        return false;
    }

    public static bool IsPositionUnit(eDataType t)
    {
        switch (t)
        { 
            case eDataType.UNIT: return true;
        }
        return false;
    }

    #endregion STATE

    public static T Find<T>() where T : class
    {
        return Object.FindObjectOfType(typeof(T)) as T;
    }

	#region Position

    static Dictionary<int, int> OFFSET_LIST = new Dictionary<int, int>();
    static int POSITION_UNIT = -3;
    static int POSITION_OBJECT = -3;
    
    public static float YtoZ(int key, float _y)
    {
        if( !OFFSET_LIST.ContainsKey(key) )
        {
            OFFSET_LIST.Add(key, 0 );
        }

        OFFSET_LIST[key]++;
		OFFSET_LIST[key] = OFFSET_LIST[key] > 10 ? 0 : OFFSET_LIST[key];
        return (_y - HEIGHT_UNIT_CENTER)*-10f + OFFSET_LIST[key]*-10f;
    }

    public static Vector3 UnitPosition(float fX)
    {
        Vector3 v = Vector3.zero;
        v.x = fX;
        v.y = HEIGHT_UNIT_CENTER + POSITION_UNIT * 10;
        v.z = YtoZ(POSITION_UNIT, v.y);
        POSITION_UNIT++;
        if( POSITION_UNIT >= 3 )
        {
            POSITION_UNIT = -3;
        }
        return v;
    }

	public static Vector3 SpellPosition( Vector3 v )
    {
        return new Vector3( v.x, HEIGHT_CENTER, 0);
    }

    public static Vector3 ObjectPosition(float fX)
    {
        Vector3 v = Vector3.zero;
        v.x = fX;
        v.y = HEIGHT_UNIT_CENTER;
        v.z = YtoZ(POSITION_OBJECT, HEIGHT_UNIT_CENTER);
        POSITION_OBJECT++;
        if (POSITION_OBJECT >= 3)
        {
            POSITION_OBJECT = -3;
        }
        return v;
    }

	public static Vector3 DataPosition( eDataType t, Vector3 v )
    {
        switch( t )
        {
            case DEFINE.eDataType.UNIT:         return UnitPosition(v.x );
            case DEFINE.eDataType.SPELL:        return new Vector3( v.x, HEIGHT_SPELL_CENTER, 0);
            case DEFINE.eDataType.OBJECT:case DEFINE.eDataType.OBJECT_NON: return ObjectPosition(v.x );
            case DEFINE.eDataType.BOSS_UNIT:    return new Vector3( v.x, HEIGHT_BOSS_CENTER, 450f );
			case DEFINE.eDataType.BULLET:       return v;
        }
        return v;
    }

	public static void ChangeObjectLayer( GameObject obj, int layer )
	{
		Transform[] objs = obj.GetComponentsInChildren<Transform>();
		foreach( Transform t in objs )
		{
			t.gameObject.layer = layer;
		}
	}
	#endregion

	#region Hero
	static int PICO_POSITION = 0;
	public static Vector3 PicoPosition(float fX)
	{
		Vector3 v = Vector3.zero;
		v.x = fX;
		v.y = HEIGHT_BOSS_CENTER + PICO_POSITION*10;
		v.z = YtoZ(PICO_POSITION, v.y);
		PICO_POSITION++;
		if(PICO_POSITION >= 2)
		{
			PICO_POSITION = -2;
		}
		return v;
	}
	#endregion

    public enum eBillingIndex
    {
		NONE = 0,
		CARDBOOSTER_COIN_1 = 1,
		CARDBOOSTER_COIN_10 = 2,
		CARDBOOSTER_KINA_1 = 3,
		CARDBOOSTER_KINA_10 = 4,
		CARDBOOSTER_TICKET_1 = 5,
		RUNEBOX_COIN_1 = 6,
		ENCHANTCARD = 7,
		ENCHANTRUNE = 8,
		POTIONSP_KINA_1 = 9,
		POTIONSP_KINA_5 = 10,
		POTIONSP_KINA_10 = 11,
		POTIONHP_KINA_1 = 12,
		POTIONHP_KINA_5 = 13,
		POTIONHP_KINA_10 = 14,
		POTIONCOOLTIME_KINA_1 = 15,
		POTIONCOOLTIME_KINA_5 = 16,
		POTIONCOOLTIME_KINA_10 = 17,
		POTIONBPMAX_KINA_1 = 18,
		POTIONBPMAX_KINA_5 = 19,
		POTIONBPMAX_KINA_10 = 20,
		Coin_Kina_10000 = 21,
		Coin_Kina_33000 = 22,
		Coin_Kina_69000 = 23,
		Coin_Kina_144000 = 24,
		Coin_Kina_300000 = 25,
		Coin_Kina_650000 = 26,
		RUNEBOX_KINA_1 = 27,


		PACKAGE_SP = 1000,
		PACKAGE_MO = 2000,

		KOR_PROM2_0030 = 100000,
		KOR_PROM2_0031 = 100001,



		CARDBOOSTER_POINT_1 = 100,
		CARDBOOSTER_POINT_10 = 101,


		SPECIAL_BOOSTER_1 = 5105,
		SPECIAL_BOOSTER_10 = 5106,
	};

	public enum eBuffType
	{
		DAMAGE = 1,		//데미지 증가
		MOVEMENT = 2,			//이동속도
		MAX_HP = 3,			//HP증가
		DEFENCIVE = 4,			//데미지 내성
		DOT_DAMAGE = 5,			//DoT피해
		ATTACK_ABILITY = 6,		//공격사거리
		ATTACK_SPEED = 7,		//공격속도
		BLOW_RESISTANCE = 8,		//넉백내성
		HP_RECOVERY = 9,			//틱당 HP회복
		LIFE_STEAL = 10,			//생명력흡수(미적용)
		DOT_DAMAGE_BLOW = 11,
	};

	public static readonly Color crCoin = new Color( 254.0f/255.0f, 205.0f/255.0f, 103.0f/255.0f );
	public static readonly Color crKina = new Color( 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f );
	public static readonly Color crCoinU= new Color( 108.0f/255.0f, 255.0f/255.0f, 36.0f/255.0f );
	public static readonly Color crCoinD= new Color( 255.0f/255.0f, 36.0f/255.0f, 36.0f/255.0f );

	public static Color CR( long l, long r ){ return l < r ? crCoin : crCoinD; }
}
