using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sound player kept across scenes: one BGM source, one voice source and reusable FX sources.
/// Clips come from the downloaded Sound / Voice bundles, else from Resources. Volumes persist in
/// PlayerPrefs; voices play at the FX volume.
/// </summary>
public class LcAudio : MonoBehaviour
{
	static LcAudio s_this;
	static AssetBundle s_BundleSound;
	static AssetBundle s_BundleVoice;

	AudioSource m_BGM;
	AudioSource m_Voice;
	List<AudioSource> m_FX = new List<AudioSource>();

	public static LcAudio instance
	{
		get
		{
			if (null == s_this)
			{
				GameObject go = new GameObject(typeof(LcAudio).ToString());
				DontDestroyOnLoad(go);
				s_this = go.AddComponent<LcAudio>();
			}
			return s_this;
		}
	}

	public static float _VolumeFX
	{
		get { return PlayerPrefs.GetFloat("LCAUDIO_VOLUME_FX", 1f); }
		set { PlayerPrefs.SetFloat("LCAUDIO_VOLUME_FX", value); }
	}

	/// <summary>
	/// Setting it also changes the music already playing.
	/// </summary>
	public static float _VolumeBGM
	{
		get { return PlayerPrefs.GetFloat("LCAUDIO_VOLUME_BGM", 1f); }
		set
		{
			PlayerPrefs.SetFloat("LCAUDIO_VOLUME_BGM", value);
			if (s_this && s_this.m_BGM)
				s_this.m_BGM.volume = value;
		}
	}

	public static void SetAssetBundleSound(AssetBundle bundle)
	{
		s_BundleSound = bundle;
	}

	public static void SetAssetBundleVoice(AssetBundle bundle)
	{
		s_BundleVoice = bundle;
	}

	/// <summary>
	/// Looks the clip up by its file name in the Sound, then the Voice bundle, then loads the path
	/// from Resources; null when none holds it.
	/// </summary>
	public static AudioClip ConvertToClip(string path)
	{
		if (string.IsNullOrEmpty(path))
			return null;

		string name = path.Substring(path.LastIndexOf('/') + 1);
		AudioClip clip = null;
		if (s_BundleSound)
			clip = s_BundleSound.Load(name) as AudioClip;
		if (null == clip && s_BundleVoice)
			clip = s_BundleVoice.Load(name) as AudioClip;
		if (null == clip)
			clip = Resources.Load(path) as AudioClip;
		return clip;
	}

	/// <summary>
	/// Plays a clip from Resources only, for sounds needed before the bundles are downloaded.
	/// </summary>
	public static void PlayClipAtRes(string path)
	{
		AudioClip clip = Resources.Load(path) as AudioClip;
		if (null == clip)
			return;
		instance.Play(instance.FreeFX(), clip, _VolumeFX, 0f);
	}

	public void PlayFX(string path, float delay = 0f)
	{
		AudioClip clip = ConvertToClip(path);
		if (null == clip)
			return;
		Play(FreeFX(), clip, _VolumeFX, delay);
	}

	public void PlayBGM(string path, bool loop)
	{
		AudioClip clip = ConvertToClip(path);
		if (null == clip)
			return;
		if (null == m_BGM)
			m_BGM = gameObject.AddComponent<AudioSource>();
		m_BGM.Stop();
		m_BGM.loop = loop;
		Play(m_BGM, clip, _VolumeBGM, 0f);
	}

	/// <summary>
	/// A new voice cuts the one still playing.
	/// </summary>
	public void PlayVoice(string path)
	{
		AudioClip clip = ConvertToClip(path);
		if (null == clip)
			return;
		if (null == m_Voice)
			m_Voice = gameObject.AddComponent<AudioSource>();
		m_Voice.Stop();
		Play(m_Voice, clip, _VolumeFX, 0f);
	}

	public void StopVoice()
	{
		if (m_Voice)
			m_Voice.Stop();
	}

	/// <summary>
	/// An FX source that is not playing, or a new one when all are busy.
	/// </summary>
	AudioSource FreeFX()
	{
		AudioSource src = m_FX.Find(s => !s.isPlaying);
		if (null == src)
		{
			src = gameObject.AddComponent<AudioSource>();
			m_FX.Add(src);
		}
		return src;
	}

	void Play(AudioSource src, AudioClip clip, float volume, float delay)
	{
		src.clip = clip;
		src.volume = volume;
		if (delay > 0f)
			StartCoroutine(CoPlayDelayed(src, delay));
		else
			src.Play();
	}

	IEnumerator CoPlayDelayed(AudioSource src, float delay)
	{
		yield return new WaitForSeconds(delay);
		src.Play();
	}
}
