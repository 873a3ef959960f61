using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The campaign's waves, read once a run from the Mission text asset by MenuController.Init and
/// kept in the static missions for the battle scene: missions[m].star[s].wave[w], where m is the
/// mission number - 1 and s the grade (0 easy, 1 normal, 2 hard).
/// </summary>
public class WaveController : MonoBehaviour
{
    public class Wave
    {
        // Parallel lists: the enemy type (1 to 13, as GameController.RandomSpawnEnemy picks its
        // pool) and how many of it the wave sends, in order.
        public List<int> nameUnit = new List<int>();
        public List<int> numberUnit = new List<int>();
        public int totalkill;
    }

    public class Star
    {
        public List<Wave> wave = new List<Wave>();
    }

    public class Mission
    {
        public List<Star> star = new List<Star>();
    }

    public static WaveController wc;
    public static List<Mission> missions = new List<Mission>();

    void Awake()
    {
        wc = this;
    }

    /// <summary>
    /// Each Mission node holds a Star node per grade, each Star its Wave nodes, and each Wave the
    /// comma-separated attributes nameunit and numberunit, e.g. nameunit="1,2" numberunit="4,2".
    /// totalkill is the sum of numberunit. LoadXml and int.Parse throw on a missing asset or a bad
    /// number.
    /// </summary>
    public void Init()
    {
        missions = new List<Mission>();
        XmlDocument xmMission = new XmlDocument();
        TextAsset mission = Resources.Load<TextAsset>("Mission");
        xmMission.LoadXml(mission.text);
        foreach (XmlElement node in xmMission.SelectNodes(DataString.PATHMISSION))
        {
            Mission ms = new Mission();
            foreach (XmlElement starNode in node.SelectNodes(DataString.STARMS))
            {
                Star st = new Star();
                foreach (XmlElement waveNode in starNode.SelectNodes(DataString.WAVEMS))
                {
                    Wave w = new Wave();
                    string[] names = waveNode.GetAttribute(DataString.NAMEUNITMS).Split(',');
                    string[] numbers = waveNode.GetAttribute(DataString.NUMBERUNITMS).Split(',');
                    for (int i = 0; i < names.Length; i++)
                    {
                        w.nameUnit.Add(int.Parse(names[i]));
                        w.numberUnit.Add(int.Parse(numbers[i]));
                        w.totalkill += w.numberUnit[i];
                    }
                    st.wave.Add(w);
                }
                ms.star.Add(st);
            }
            missions.Add(ms);
        }
    }
}
