/*
 * Plays sounds by sound table id. Play looks up the SoundTableRow, routes its path to LcAudio as
 * an effect, BGM or voice according to m_Type, and then reports the path through _EventPlaySound.
 * A missing row is reported through the same event as "<id> is nothing". The string constants are
 * table ids passed to Play, as PlayButtonSuc and PlayButtonFail do.
 */
using UnityEngine;
using System;

public class M2Sound {

    public const string BGM01_TITLE = "BGM01_Title";
    public const string BGM02_BATTLE01 = "BGM02_Battle01";
    public const string BGM04_Event = "BGM04_Event";
    public const string BGM05_Event_2 = "BGM05_Event_2";
    public const string BGM06_Event_3 = "BGM06_Event_3";
    public const string BGM07_Event_4 = "BGM07_Event_4";

    public const string FX_COM02_SPECIALON = "FX_COM02_SpecialOn";
    public const string FX_PRC01_WIN = "FX_PRC01_Win";
    public const string FX_PRC02_LOSS = "FX_PRC02_Loss";
    public const string FX_PRC05_READYCO = "FX_PRC05_ReadyCo";
    public const string FX_PRC06_LEVELUP = "FX_PRC06_Levelup";

    public const string Fx_UI01_ButtonSuc = "Fx_UI01_ButtonSuc";
    public const string Fx_UI02_ButtonFail = "Fx_UI02_ButtonFail";
    public const string Fx_UI03_CardUpST = "Fx_UI03_CardUpST";
    public const string Fx_UI04_CardUpED = "Fx_UI04_CardUpED";
    public const string Fx_UI05_CardMxST = "Fx_UI05_CardMxST";
    public const string Fx_UI06_CardMxED = "Fx_UI06_CardMxED";
    public const string Fx_UI07_SpecUp = "Fx_UI07_SpecUp";
    public const string Fx_UI08_QuestED = "Fx_UI08_QuestED";
    public const string Fx_UI09_ItemEquip = "Fx_UI09_ItemEquip";
    public const string Fx_UI10_ItemRemove = "Fx_UI10_ItemRemove";
    public const string Fx_UI11_ItemBuy = "Fx_UI11_ItemBuy";
    public const string Fx_UI12_ItemGet = "Fx_UI12_ItemGet";
    public const string Fx_UI13_RandomST = "Fx_UI13_RandomST";
    public const string Fx_UI14_RandomED = "Fx_UI14_RandomED";
    public const string Fx_UI15_EnchantST = "Fx_UI15_EnchantST";
    public const string Fx_UI16_AbsorbCD = "Fx_UI16_AbsorbCD";
    public const string Fx_UI17_ArousalST = "Fx_UI17_ArousalST";
    public const string Fx_UI18_RefineST = "Fx_UI18_RefineST";
    public const string Fx_UI19_CombineST = "Fx_UI19_CombineST";
    public const string Fx_UI20_RefineED = "Fx_UI20_RefineED";
    public const string Fx_UI21_RuneBuy = "Fx_UI21_RuneBuy";
    public const string Fx_UI22_RuneGet = "Fx_UI22_RuneGet";
    public const string Fx_UI23_RuneMX = "Fx_UI23_RuneMX";
    public const string Fx_UI24_RuneUP = "Fx_UI24_RuneUP";
    public const string Fx_UI25_NBooster = "Fx_UI25_NBooster";
    public const string Fx_UI26_SBooster = "Fx_UI26_SBooster";
    public const string Fx_UI27_NCard = "Fx_UI27_NCard";
    public const string Fx_UI28_SRCard = "Fx_UI28_SRCard";
    public const string Fx_UI29_WaveCard = "Fx_UI29_WaveCard";
    public const string Fx_UI30_WaveOCard = "Fx_UI30_WaveOCard";

    


    /// <summary>
    /// m_Type is cast to this enum, so 0 is EFFECT, 1 is BGM and 2 is VOICE.
    /// </summary>
    public enum eSoundType
    {
        EFFECT,
        BGM,
        VOICE
    }

    /// <summary>
    /// Id of the last BGM started through Play. It stays empty until one plays.
    /// </summary>
    public static string _PlayBGM = string.Empty;

    /// <summary>
    /// Receives the played path, or the missing-id notice.
    /// </summary>
    public static event System.Action<string> _EventPlaySound;

    public static void Play(string tableID)
    {
        // "0", null and empty are treated as "no sound".
        if (tableID == "0" || string.IsNullOrEmpty(tableID))
            return;

        SoundTableRow sound_t = TableManager._SOUND.GetRow(tableID);
        if (sound_t == null)
        {
            if (_EventPlaySound != null)
                _EventPlaySound(tableID + " is nothing");
            return;
        }

        // A type outside 0 to 2 matches no case, so nothing plays, but the event below still fires
        // with the path.
        switch ((eSoundType)sound_t.m_Type)
        {
            case eSoundType.EFFECT:
                {
                    // A positive m_Delay selects the delayed overload of PlayFX.
                    if (sound_t.m_Delay > 0)
                    {
                        LcAudio.instance.PlayFX(sound_t.m_Path, sound_t.m_Delay);
                    }
                    else
                    {
                        LcAudio.instance.PlayFX(sound_t.m_Path);
                    }
                }
                break;
            case eSoundType.BGM:
                {
                    _PlayBGM = tableID;
                    // The BGM loops only when m_Loop is exactly 1.
                    LcAudio.instance.PlayBGM(sound_t.m_Path, sound_t.m_Loop == 1);
                }
                break;

            case eSoundType.VOICE:
                {
                    LcAudio.instance.PlayVoice(sound_t.m_Path);
                }
                break;
        }

        if (_EventPlaySound != null)
        {
            _EventPlaySound(sound_t.m_Path);
        }
    }

    public static void StopVoice()
    {
        LcAudio.instance.StopVoice();
    }

    public static void PlayRandomVoice(string tableIDs)
    {
        // With "a/b/c" one of the three ids is played at random, because Range with integers
        // excludes the upper bound. An empty piece, as in "a//b", reaches Play as empty and plays
        // nothing.
        string[] id_list = tableIDs.Split('/');
        if (id_list.Length == 0)
            return;

        Play(id_list[UnityEngine.Random.Range(0, id_list.Length)]);
    }

    public static AudioClip GetClip(string tableID)
    {
        // Returns null for "0" or empty, and reports a missing row through the event before
        // returning null.
        if (tableID == "0" || tableID == string.Empty)
            return null;

        SoundTableRow sound_t = TableManager._SOUND.GetRow(tableID);
        if (sound_t == null)
        {
            if (_EventPlaySound != null)
                _EventPlaySound(tableID + " is nothing");
            return null;
        }

        // Returns the clip converted from the row's path without playing it.
        return LcAudio.ConvertToClip(sound_t.m_Path);
    }

    public static void PlayButtonSuc()
    {
        Play(Fx_UI01_ButtonSuc);
    }

    public static void PlayButtonFail()
    {
        Play(Fx_UI02_ButtonFail);
    }
}
