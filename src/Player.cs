using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Boxed_In
{
    /// <summary>
    /// One hero: a Wizard, Warrior, Archer or Necromancer. A new player exists, is alive and
    /// visible where it starts, with every attack part created and hidden, every heart shown and
    /// no skeleton target yet.
    /// </summary>
    class Player : GameObject
    {
        public bool exist;
        public bool alive;
        public bool casting;
        public bool daggerPen;
        public string type;
        public int step;
        public int lighthealth;
        public float waveTime;
        public float deathWave;
        public float spikeTrapVelocity;
        public float pentime;
        public float shieldTime;
        // One slot per game mode.
        public int[] deathtoll = new int[3];
        public int[] cash = new int[3];
        public GameObject fire, light, ice, wave, sword, axe, trap, spikeTrap, crow, skull, pentagram;
        public GameObject[] meteor = parts(5);
        public GameObject[] spikes = parts(10);
        // Dragon gives arrow slots 0 to 25 their damage; the slots past them deal none.
        public GameObject[] arrow = parts(30);
        public GameObject[] dagger = parts(5);
        public GameObject[] skeleton = parts(5);
        public GameObject[] heart = parts(5);
        public int[] skelehealth = new int[5];
        public float[] skelefar = new float[5];
        public Vector3[] skeletarget = new Vector3[5];
        public SoundEffect soul, ouch;
        public Model ghost;
        public Player(string type, Vector3 position)
        {
            this.type = type;
            this.position = position;
            exist = true;
            alive = true;
            visible = true;
            fire = new GameObject();
            light = new GameObject();
            ice = new GameObject();
            wave = new GameObject();
            sword = new GameObject();
            axe = new GameObject();
            trap = new GameObject();
            spikeTrap = new GameObject();
            crow = new GameObject();
            skull = new GameObject();
            pentagram = new GameObject();
            for (int i = 0; i < heart.Length; i++)
            {
                heart[i].visible = true;
            }
            for (int i = 0; i < skelefar.Length; i++)
            {
                skelefar[i] = float.MaxValue;
            }
        }
        /// <summary>
        /// Makes count hidden parts.
        /// </summary>
        static GameObject[] parts(int count)
        {
            GameObject[] part = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                part[i] = new GameObject();
            }
            return part;
        }
    }
}
