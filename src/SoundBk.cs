/*
 * Tracks which of nine level music loops exist as files in Application.persistentDataPath, in
 * static arrays shared by all instances. It can also play such a file by downloading it through
 * DownloadMgr and handing the clip to GOMusicMgr. Start creates the arrays, so it must run before
 * UpdateMusicList.
 */
using UnityEngine;
using System.IO;

public class SoundBk
{
    public SoundBk()
    {
    }

    public static bool[] m_LvlSound;
    public static string[] m_SoundName;

    public void Start()
    {
        m_SoundName = new string[9];
        m_LvlSound = new bool[9];
        // Index i stands for file SndLoop_Game_(i+1), so the nine entries cover files 1 to 9.
        for (int i = 0; i < m_LvlSound.Length; ++i)
        {
            m_LvlSound[i] = false;
            m_SoundName[i] = "SndLoop_Game_" + (i + 1);
        }

        for (int i = 0; i < m_LvlSound.Length; ++i)
        {
            string fileName = Application.persistentDataPath + "/SndLoop_Game_" + (i + 1);
            if (File.Exists(fileName))
            {
                m_LvlSound[i] = true;
            }
        }
    }

    public void UpdateMusicList()
    {
        for (int i = 0; i < m_LvlSound.Length; ++i)
        {
            string fileName = Application.persistentDataPath + "/SndLoop_Game_" + (i + 1);
            if (File.Exists(fileName))
            {
                m_LvlSound[i] = true;
            }
            else
            {
                m_LvlSound[i] = false;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as the file exists; the clip is read as WAV and played later, in the
    /// download callback.
    /// </summary>
    public static bool PlayMusicFromPersistentData(string _MusicName, float _volume = 1)
    {
        string fileName = Application.persistentDataPath + "/" + _MusicName;
        if (File.Exists(fileName))
        {
            DownloadMgr.m_Inst.DownloadFile(fileName, true, (_www) =>
            {
                GOMusicMgr.PlayMusic(_www.GetAudioClip(false, true, AudioType.WAV), _volume);
            });
            return true;
        }
        else
            return false;
    }
}
