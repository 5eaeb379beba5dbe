/*
 * Runs one dragon enemy per frame. updateEnemy moves it through a walk, spin and fire cycle toward
 * the living players' centre, tests the weapons of each Wizard, Warrior, Archer and Necromancer
 * player against it, and may drop a diamond when it dies. Flames are separate GameObjects that
 * updateEnemy moves through updateFire, which takes player hearts on contact. The step field
 * carries the cycle between frames: 0 waits to start, 1 walks to the danger point, 2 spins up and
 * releases flames, and 3 spins down and withdraws them. spawn places and shows the dragon.
 * checkDiamond does not depend on the dragon's visibility, so a dropped diamond can still be
 * collected after the dragon is hidden.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Boxed_In
{
    /// <summary>
    /// Uses GameObject for position, velocity, rotation, scale and visible, and keeps further
    /// GameObjects for its flames, the diamond and the danger and chase points.
    /// </summary>
    class Dragon : GameObject
    {
        /// <summary>
        /// Pickup that dropDiamond shows at the death spot; visible marks it as waiting to be
        /// collected.
        /// </summary>
        public GameObject diamond = new GameObject();
        /// <summary>
        /// Position before the most recent move, saved before a wave push and before each frame's
        /// walk step.
        /// </summary>
        public Vector3 positionFormer;
        /// <summary>
        /// Reused scratch point; it holds the Warrior's sword strike point, computed from the sword
        /// position and the player's facing.
        /// </summary>
        public Vector3 temp;
        public bool alive = true;
        /// <summary>
        /// Phase of the movement cycle, 0 to 3. spawn resets it to 0, and the first frame with a
        /// living player and a visible dragon moves it to 1.
        /// </summary>
        public int step;
        /// <summary>
        /// When set, all eight flames fire instead of the four even ones, and one flame contact
        /// takes every heart. Crow and spike damage, arrow and dagger consumption and pentagram
        /// skeletons also change.
        /// </summary>
        public bool bossy;
        /// <summary>
        /// Starts at 10 and spawn restores 10. One Wizard fire hit (30) or one skeleton contact
        /// (15) kills outright, while a single meteor or spike needs ten frames of contact.
        /// </summary>
        public int health = 10;
        public float angle;
        /// <summary>
        /// Point the dragon walks toward in step 1. It is picked again from chase when the walk
        /// reaches it and when the spin ends.
        /// </summary>
        public GameObject danger;
        /// <summary>
        /// Spin rate in radians per frame during steps 2 and 3.
        /// </summary>
        public float speed;
        public int tick;
        /// <summary>
        /// Number of existing, living players summed into chase this frame.
        /// </summary>
        public float playerCount;
        public float distance;
        /// <summary>
        /// Centre of the living players on the ground plane plus random jitter, rebuilt on every
        /// updateEnemy call. Only X and Z are summed, and Y is forced to 0.
        /// </summary>
        public GameObject chase = new GameObject();
        public System.Random random = new System.Random();
        public float direction;

        /// <summary>
        /// Size passed to the constructor. Most hit boxes use twice this as their half-width per
        /// axis, because the offsets added on both sides of each comparison cancel.
        /// </summary>
        public float killzone;
        /// <summary>
        /// Played on death and on diamond pickup. Nothing here assigns them, so they must be set
        /// before dropDiamond or checkDiamond runs.
        /// </summary>
        public SoundEffect slain, profit;
        public float turnspeed;
        /// <summary>
        /// Creates a hidden dragon at fixed coordinates with eight hidden flames; it only becomes
        /// active after spawn. The flame array already exists here, although it is declared below,
        /// because field initializers run before the constructor body.
        /// </summary>
        public Dragon(float size)
        {
            killzone = size;
            scale.X = 2;
            scale.Y = 2;
            scale.Z = 2;
            position.X = -3999;
            position.Y = 0;
            position.Z = -3800;
            step = 0;
            danger = new GameObject();
            visible = false;
            for (int i =0; i < flame.Length; i++)
            {
                flame[i] = new GameObject();
                flame[i].visible = false;
                flame[i].scale.X = 4.5f;
                flame[i].scale.Y = 4.5f;
                flame[i].scale.Z = 4.5f;

            }
        }
        /// <summary>
        /// Eight flames set 0.785 radians apart when released. Without bossy, only indices 0, 2, 4
        /// and 6 are ever shown or moved.
        /// </summary>
        public GameObject[] flame = new GameObject[8];
        /// <summary>
        /// Does one frame of the dragon's work: it moves visible flames, rebuilds chase, takes
        /// damage from each existing living player's weapons, advances the step cycle, then drops a
        /// diamond if this frame killed it. mode selects the deathtoll and cash slot. Every
        /// damaging test requires health above 0, so only the first hit, in player and weapon
        /// order, that brings health below 1 is counted.
        /// </summary>
        public void updateEnemy(Player[] player, int mode)
        {
            for (int i = 0; i < flame.Length; i++)
            {
                if (flame[i].visible)
                {
                    // The parity check leaves the odd flames idle for a normal dragon, matching
                    // the flames that step 2 releases.
                    if (bossy || i % 2 == 0)
                    {
                        updateFire(flame[i], player);
                    }
                }
            }
            temp = Vector3.Zero;
            playerCount = 0;
            chase.position = Vector3.Zero;
            for (int i = 0; i < player.Length; i++)
            {
                if (player[i].exist && player[i].alive)
                {
                    chase.position.X += player[i].position.X;
                    chase.position.Z += player[i].position.Z;
                    playerCount++;
                }
            }
            chase.position.X /= playerCount;
            chase.position.Z /= playerCount;
            chase.position.Y = 0;
            // random.Next(100) gives 0 to 99, so each axis shifts by -50 to +49. For example,
            // players at X 100 and 300 give a centre of 200 and a chase X from 150 to 249.
            chase.position.X += random.Next(100) - 50;
            chase.position.Z += random.Next(100) - 50;
            // Reaching zero health hides the dragon on the next frame. The hit tests require
            // visible and health above 0, so a dead dragon takes no hit after the killing one.
            if (health < 1)
            {
                visible = false;
                danger.visible = false;
            }
            for (int i = 0; i < player.Length; i++)
            {
                if (player[i].exist && player[i].alive)
                {
                    // Starts the walk once per spawn, with danger taken from this frame's chase.
                    // Although this sits inside the player loop, it runs only once because step
                    // changes.
                    if (step == 0 && visible)
                    {
                        step = 1;
                        danger.position = chase.position;
                    }
                    if (player[i].type == "Wizard")
                    {
                        // The +7 on both sides cancels, so this tests |fire - dragon| < 2 *
                        // killzone on each axis; with killzone 5 the fire must be within 10 units.
                        // The fire is hidden on a hit, so one shot deals damage only once.
                        if (player[i].fire.visible && visible && health > 0 &&
                            player[i].fire.position.X + killzone + 7 > position.X - killzone + 7 &&
                            player[i].fire.position.X - killzone + 7 < position.X + killzone + 7 &&
                            player[i].fire.position.Y + killzone + 7 > position.Y - killzone + 7 &&
                            player[i].fire.position.Y - killzone + 7 < position.Y + killzone + 7 &&
                        player[i].fire.position.Z + killzone + 7 > position.Z - killzone + 7 &&
                            player[i].fire.position.Z - killzone + 7 < position.Z + killzone + 7)
                        {
                            health-=30;
                            player[i].fire.visible = false;
                            // A kill adds one to this player's deathtoll for the mode and hides
                            // all flames at once; the same step follows each damaging hit below.
                            if (health < 1)
                            {  player[i].deathtoll[mode]++;
                                for(int f = 0; f < flame.Length; f++)
                                {
                                    flame[f].visible = false; 
                                }
                            }
                        }
                        // Same 2 * killzone box, since the +5 cancels. The light stays visible
                        // after a hit, so it takes 10 health, and 3 of its own lighthealth, on
                        // every overlapping frame.
                        if (player[i].light.visible && visible && health > 0 &&
                           player[i].light.position.X + killzone + 5 > position.X - killzone + 5 &&
                           player[i].light.position.X - killzone + 5 < position.X + killzone + 5 &&
                           player[i].light.position.Y + killzone + 5 > position.Y - killzone + 5 &&
                           player[i].light.position.Y - killzone + 5 < position.Y + killzone + 5 &&
                       player[i].light.position.Z + killzone + 5 > position.Z - killzone + 5 &&
                           player[i].light.position.Z - killzone + 5 < position.Z + killzone + 5)
                        {
                            health -= 10;
                            player[i].lighthealth -= 3;
                            if (health < 1)
                            {  player[i].deathtoll[mode]++;
                                for (int f = 0; f < flame.Length; f++)
                                {
                                    flame[f].visible = false; 
                                }
                            }
                        }
                        if (player[i].ice.visible)
                        {
                            // Direction from the dragon to the player, negated and shifted by
                            // about a quarter turn so it can be compared with the ice's
                            // rotation.Y.
                            angle = (float)Math.Atan2(player[i].position.Z - position.Z, player[i].position.X - position.X);
                            angle = -angle + 1.57f;
                            // Adding a full turn, then subtracting whole turns while the value
                            // exceeds angle + 3.141, leaves the ice rotation no more than half a
                            // turn above angle, so the 1-radian test below compares nearby values.
                            // Example: angle 0.5 and rotation 7.0 give 13.282, then 7.0, then
                            // 0.718, which is within 1 of 0.5. This changes the player's own ice
                            // rotation.
                            player[i].ice.rotation.Y += 6.282f;
                            while (angle+3.141 < player[i].ice.rotation.Y)
                            {
                                player[i].ice.rotation.Y -= 6.282f;
                            }
                            // The ice reaches 20 + 2 * killzone across the ground and 20
                            // vertically. It only hits when its rotation lies within 1 radian of
                            // angle, and it takes 3 health per overlapping frame.
                            if (visible && health > 0 && player[i].ice.position.X + 20 + killzone*2 > position.X && 
                                    player[i].ice.position.X - 20 - killzone * 2 < position.X &&
                                    player[i].ice.position.Z + 20 + killzone * 2 > position.Z &&
                                    player[i].ice.position.Z - 20 - killzone * 2 < position.Z &&
                                    player[i].ice.position.Y + 20  > position.Y &&
                                    player[i].ice.position.Y - 20 < position.Y &&
                                    angle+1 > player[i].ice.rotation.Y &&
                                    angle-1 < player[i].ice.rotation.Y)
                            {
                                health-=3;
                                if (health < 1)
                                {  player[i].deathtoll[mode]++;
                                    for (int f = 0; f < flame.Length; f++)
                                    {
                                        flame[f].visible = false; 
                                    }
                                }
                            }
                        }
                        for (int j = 0; j < player[i].meteor.Length; j++)
                        {
                            // Each visible meteor within 50 units on every axis takes 1 health per
                            // frame, so several overlapping meteors add up.
                            if (player[i].meteor[j].visible && visible && health > 0 &&
                                player[i].meteor[j].position.X + 50 > position.X &&
                                    player[i].meteor[j].position.X < position.X + 50 &&
                                    player[i].meteor[j].position.Z + 50 > position.Z &&
                                    player[i].meteor[j].position.Z < position.Z + 50 &&
                                player[i].meteor[j].position.Y + 50 > position.Y &&
                                    player[i].meteor[j].position.Y < position.Y + 50)
                            {
                                health--;
                                if (health < 1)
                                {
                                    player[i].deathtoll[mode]++;
                                    for (int f = 0; f < flame.Length; f++)
                                    {
                                        flame[f].visible = false; 
                                    }
                                }
                            }
                        }
                        // The wave's box half-width is waveTime * 5 plus 6, so it grows with
                        // waveTime. It checks neither health nor visibility and deals no damage.
                        // Instead it shoves the dragon 10 units in X and Z directly away from the
                        // casting player.
                        if (player[i].wave.visible && 
                            (player[i].wave.position.X + player[i].waveTime * 5 >
                            position.X - 6 && player[i].wave.position.X - player[i].waveTime * 5 <
                            position.X + 6 && player[i].wave.position.Y + player[i].waveTime * 5 >
                            position.Y - 6 && player[i].wave.position.Y - player[i].waveTime * 5 <
                            position.Y + 6 && player[i].wave.position.Z + player[i].waveTime * 5 >
                            position.Z - 6 && player[i].wave.position.Z - player[i].waveTime * 5 <
                            position.Z + 6))
                        {
                            angle = (float)Math.Atan2(player[i].position.Z - position.Z, player[i].position.X - position.X);
                            velocity.X = -10 * (float)Math.Cos(angle);
                            velocity.Z = -10 * (float)Math.Sin(angle);
                            positionFormer = position;
                            position += velocity;
                        }
                    }
                    if (player[i].type == "Warrior")
                    {
                        // Strike point 3 units from the sword along the player's facing turned
                        // half a turn, using sin for X and cos for Z. Both sword tests below use
                        // it.
                        temp.X = 3 * (float)Math.Sin(player[i].rotation.Y + 3.14) + player[i].sword.position.X;
                        temp.Z = 3 * (float)Math.Cos(player[i].rotation.Y + 3.14) + player[i].sword.position.Z;
                        // Sword step 1 with rotation.Z below -1.1 deals 10. The +9 cancels,
                        // leaving a 2 * killzone box in X and Z. Both sword tests and the axe test
                        // also need the dragon below Y 10.
                        if (player[i].sword.visible && player[i].step == 1 &&
                            player[i].sword.rotation.Z < -1.1 && visible && health > 0 &&
                            temp.X + killzone + 9 > position.X - killzone + 9 &&
                            temp.X - killzone + 9 < position.X + killzone + 9 &&
                            temp.Z + killzone + 9 > position.Z - killzone + 9 &&
                            temp.Z - killzone + 9 < position.Z + killzone + 9 && position.Y < 10)
                        {
                            health -= 10;
                            if (health < 1)
                            {
                                player[i].deathtoll[mode]++;
                                for (int f = 0; f < flame.Length; f++)
                                {
                                    flame[f].visible = false; 
                                }
                            }
                        }
                        // Sword step 3 uses the same strike box and deals 3 per frame.
                        if (player[i].sword.visible && player[i].step == 3 && visible && health > 0 &&
                            temp.X + killzone + 9 > position.X - killzone + 9 &&
                            temp.X - killzone + 9 < position.X + killzone + 9 &&
                            temp.Z + killzone + 9 > position.Z - killzone + 9 &&
                            temp.Z - killzone + 9 < position.Z + killzone + 9 && position.Y < 10)
                        {
                            health -= 3;
                            if (health < 1)
                            {  player[i].deathtoll[mode]++;
                                for (int f = 0; f < flame.Length; f++)
                                {
                                    flame[f].visible = false; 
                                }
                            }
                        }
                        // The axe only counts above Y 5, and its box is 2 * killzone + 2 on each
                        // ground axis.
                        if (player[i].axe.visible && visible && health > 0 &&
                            player[i].axe.position.Y > 5 &&
                            player[i].axe.position.X + killzone + 1 > position.X - killzone-1 &&
                            player[i].axe.position.X - killzone-1 < position.X + killzone + 1 &&
                            player[i].axe.position.Z + killzone + 1 > position.Z - killzone - 1 &&
                            player[i].axe.position.Z - killzone - 1 < position.Z + killzone + 1 && position.Y < 10)
                        {
                            health -= 3;
                            if (health < 1)
                            {
                                player[i].deathtoll[mode]++;
                                for (int f = 0; f < flame.Length; f++)
                                {
                                    flame[f].visible = false; 
                                }
                            }
                        }
                        for (int j = 0; j < player[i].spikes.Length; j++)
                        {
                            // Spikes use a fixed 20-unit box on every axis and take 1 each per
                            // frame. A boss stops at the first spike that hits, so it loses at
                            // most 1 per frame to spikes.
                            if (player[i].spikes[j].visible && visible && health > 0 && player[i].spikes[j].position.X + 20 > position.X &&
                                    player[i].spikes[j].position.X < position.X + 20 &&
                                    player[i].spikes[j].position.Z + 20 > position.Z &&
                                    player[i].spikes[j].position.Z < position.Z + 20 &&
                                player[i].spikes[j].position.Y + 20 > position.Y &&
                                    player[i].spikes[j].position.Y < position.Y + 20)
                            {
                                health--;
                                if (health < 1)
                                {
                                    player[i].deathtoll[mode]++;
                                    for (int f = 0; f < flame.Length; f++)
                                    {
                                        flame[f].visible = false; 
                                    }
                                }
                                if (bossy)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (player[i].type == "Archer")
                    {
                        for (int j = 0; j < player[i].arrow.Length; j++)
                        {
                            // This box is lopsided. With killzone 5, X and Z must lie between
                            // position - 12 and position + 16, and Y between position.Y - 28 and
                            // position.Y + 38.
                            if (player[i].arrow[j].visible && visible && health > 0 &&
                                player[i].arrow[j].position.X + killzone + 1 > position.X - killzone-1 &&
                            player[i].arrow[j].position.X - killzone-1 < position.X + killzone + 5 &&
                            player[i].arrow[j].position.Z + killzone + 1 > position.Z - killzone - 1 &&
                            player[i].arrow[j].position.Z - killzone - 1 < position.Z + killzone + 5 &&
                            player[i].arrow[j].position.Y + killzone + 9 > position.Y - killzone - 9 &&
                            player[i].arrow[j].position.Y - killzone - 9 < position.Y + killzone + 19)
                            {
                                // Damage depends on the arrow's slot. Slots 0-4 deal 10 and slots
                                // 5-24 deal 2, and both are used up on a hit. Slot 25 deals 20 and
                                // stays visible unless bossy. Slots from 26 up pass the test but
                                // deal nothing.
                                if (j < 5)
                                {
                                    health -= 10;
                                    player[i].arrow[j].visible = false;
                                }
                                else if (j < 25)
                                {
                                    health -= 2;
                                    player[i].arrow[j].visible = false;
                                }
                                else if (j < 26)
                                {
                                    health -= 20;
                                    if (bossy)
                                    {
                                        player[i].arrow[j].visible = false;
                                    }
                                }
                                if (health < 1)
                                {
                                    player[i].deathtoll[mode]++;
                                    for (int f = 0; f < flame.Length; f++)
                                    {
                                        flame[f].visible = false; 
                                    }
                                }

                            }
                        }
                        for (int j = 0; j < player[i].dagger.Length; j++)
                        {
                            // Daggers use the arrow box and deal 10. A dagger is used up on a hit
                            // against a boss or when the player's daggerPen is off; otherwise it
                            // stays visible.
                            if (player[i].dagger[j].visible && visible && health > 0 &&
                                player[i].dagger[j].position.X + killzone + 1 > position.X - killzone - 1 &&
                            player[i].dagger[j].position.X - killzone-1 < position.X + killzone + 5 &&
                            player[i].dagger[j].position.Z + killzone + 1 > position.Z - killzone - 1 &&
                            player[i].dagger[j].position.Z - killzone - 1 < position.Z + killzone + 5 &&
                            player[i].dagger[j].position.Y + killzone + 9 > position.Y - killzone - 9 &&
                            player[i].dagger[j].position.Y - killzone - 9 < position.Y + killzone + 19)
                            {
                                health -= 10;
                                if (bossy || !player[i].daggerPen)
                                {
                                    player[i].dagger[j].visible = false;
                                }
                                if (health < 1)
                                {
                                    player[i].deathtoll[mode]++;
                                    for (int f = 0; f < flame.Length; f++)
                                    {
                                        flame[f].visible = false; 
                                    }
                                }
                            }
                        }
                        // Touching the trap, in the same lopsided box on all three axes, springs
                        // it: the trap hides, and the spike trap appears under the dragon at Y -10
                        // with spikeTrapVelocity 5. This test does not require health above 0.
                        if (player[i].trap.visible && visible &&
                                player[i].trap.position.X + killzone + 1 > position.X - killzone - 1 &&
                                player[i].trap.position.X - killzone - 1 < position.X + killzone + 5 &&
                                player[i].trap.position.Y + killzone + 1 > position.Y - killzone - 1 &&
                                player[i].trap.position.Y - killzone - 1 < position.Y + killzone + 5 &&
                                player[i].trap.position.Z + killzone + 1 > position.Z - killzone - 1 &&
                                player[i].trap.position.Z - killzone - 1 < position.Z + killzone + 5)
                        {
                            player[i].trap.visible = false;
                            player[i].spikeTrap.visible = true;
                            player[i].spikeTrap.position = position;
                            player[i].spikeTrap.position.Y = -10;
                            player[i].spikeTrapVelocity = 5;
                        }
                        // Damage is measured from the trap's position in a wider box, from
                        // position - 2 * killzone - 26 up to position + 2 * killzone + 18 on each
                        // axis. It takes 4 and hides the trap, and it repeats on each frame the
                        // spike trap stays visible and the box still overlaps.
                        if (player[i].spikeTrap.visible && visible && health > 0 &&
                               player[i].trap.position.X + killzone + 13 > position.X - killzone-13 &&
                               player[i].trap.position.X - killzone-13 < position.X + killzone + 5 &&
                               player[i].trap.position.Y + killzone + 13 > position.Y - killzone-13 &&
                               player[i].trap.position.Y - killzone-13 < position.Y + killzone + 5 &&
                               player[i].trap.position.Z + killzone + 13 > position.Z - killzone-13 &&
                               player[i].trap.position.Z- killzone-13 < position.Z + killzone + 5)
                        {
                            health -= 4;
                            if (health < 1)
                            {
                                player[i].deathtoll[mode]++;
                                for (int f = 0; f < flame.Length; f++)
                                {
                                    flame[f].visible = false; 
                                }
                            }
                            player[i].trap.visible = false;
                        }

                        
                    }
                    if (player[i].type == "Necromancer")
                    {
                        // The crow box is 2 * killzone, since the +5 cancels. A normal dragon
                        // loses 10 per overlapping frame and a boss loses 2.
                        if (player[i].crow.visible && visible && health > 0 &&
                                player[i].crow.position.X + killzone + 5 > position.X - killzone + 5 &&
                            player[i].crow.position.X - killzone + 5 < position.X + killzone + 5 &&
                            player[i].crow.position.Y + killzone + 5 > position.Y - killzone + 5 &&
                            player[i].crow.position.Y - killzone + 5 < position.Y + killzone + 5 &&
                            player[i].crow.position.Z + killzone + 5 > position.Z - killzone + 5 &&
                            player[i].crow.position.Z - killzone + 5 < position.Z + killzone + 5)
                        {
                            if (!bossy)
                            {
                                health -= 10;
                            }
                            else health -= 2;
                            if (health < 1)
                            {
                                player[i].deathtoll[mode]++;
                                for (int f = 0; f < flame.Length; f++)
                                {
                                    flame[f].visible = false; 
                                }
                            }
                        }
                        // The death wave covers a square of half-width deathWave * 50 around the
                        // player in X and Z. A hit plays the soul sound, deals 10, zeroes
                        // deathWave so the wave hits only once, and places the skull over the
                        // dragon at Y 13.
                        if (player[i].visible && visible && health > 0 && player[i].deathWave > 0 &&
                            player[i].position.X + player[i].deathWave * 50 > position.X && 
                            player[i].position.X - player[i].deathWave * 50 < position.X &&
                            player[i].position.Z + player[i].deathWave * 50 > position.Z &&
                            player[i].position.Z - player[i].deathWave * 50 < position.Z)
                        {
                            player[i].soul.Play();
                            health -= 10;
                            player[i].deathWave = 0;
                            player[i].skull.position = position;
                            player[i].skull.position.Y = 13;
                            player[i].skull.visible = true;
                            if (health < 1)
                            {
                                player[i].deathtoll[mode]++;
                                for (int f = 0; f < flame.Length; f++)
                                {
                                    flame[f].visible = false; 
                                }
                            }
                        }
                        for (int j = 0; j < player[i].skeleton.Length; j++)
                        {
                            // Only skeletons with skelehealth above 0 deal damage: 15 to the
                            // dragon and 3 back to the skeleton per overlapping frame, in a 2 *
                            // killzone box.
                            if (player[i].skeleton[j].visible && visible &&
                                player[i].skelehealth[j] > 0 && health > 0 &&
                                player[i].skeleton[j].position.X + killzone + 5 > position.X - killzone + 5 &&
                                player[i].skeleton[j].position.X - killzone + 5 < position.X + killzone + 5 &&
                                player[i].skeleton[j].position.Y + killzone + 5 > position.Y - killzone + 5 &&
                                player[i].skeleton[j].position.Y - killzone + 5 < position.Y + killzone + 5 &&
                                player[i].skeleton[j].position.Z + killzone + 5 > position.Z - killzone + 5 &&
                                player[i].skeleton[j].position.Z - killzone + 5 < position.Z + killzone + 5)
                            {
                                health -= 15;
                                player[i].skelehealth[j] -= 3;
                                if (health < 1)
                                {
                                    player[i].deathtoll[mode]++;
                                    for (int f = 0; f < flame.Length; f++)
                                    {
                                        flame[f].visible = false; 
                                    }
                                }
                            }
                            // Once the dragon has started moving, a skeleton takes its position as
                            // the target when the X-plus-Z distance is below skelefar[j].
                            // skelefar[j] is only lowered here, so the skeleton keeps the nearest
                            // dragon position it has recorded.
                            if (player[i].skeleton[j].visible && visible && step != 0 &&
                                Math.Abs(player[i].skeleton[j].position.X - position.X) +
                                Math.Abs(player[i].skeleton[j].position.Z - position.Z) <
                                player[i].skelefar[j])
                            {
                                player[i].skelefar[j] = Math.Abs(player[i].skeleton[j].position.X - position.X) +
                                Math.Abs(player[i].skeleton[j].position.Z - position.Z);
                                player[i].skeletarget[j] = position;
                            }
                        }
                        // The pentagram needs pentime above 0 and a 50-unit box on every axis.
                        if (player[i].pentagram.visible && visible && health > 0 && player[i].pentime > 0 &&
                               player[i].pentagram.position.X + 50 > position.X &&
                                   player[i].pentagram.position.X < position.X + 50 &&
                                   player[i].pentagram.position.Z + 50 > position.Z &&
                                   player[i].pentagram.position.Z < position.Z + 50 &&
                               player[i].pentagram.position.Y + 50 > position.Y &&
                                   player[i].pentagram.position.Y < position.Y + 50)
                        {
                            // Each contact frame takes 20 off the pentagram's time. Only the
                            // frame that kills the dragon counts in deathtoll.
                            health -= 10;
                            player[i].pentime -= 20;
                            // Raises at most one skeleton per contact frame, reusing the first
                            // hidden slot from index 1 up, at the dragon's spot with skelehealth
                            // 5. Slot 0 is never raised here, and a boss raises none because it
                            // breaks before the revive.
                            for (int j = 1; j < player[i].skeleton.Length; j++)
                            {
                                
                                if (!player[i].skeleton[j].visible)
                                {
                                    if (bossy)
                                    {
                                        break;
                                    }
                                    player[i].skeleton[j].visible = true;
                                    player[i].skeleton[j].position = position;
                                    player[i].skelehealth[j] = 5;
                                    break;
                                }
                            }
                            if (health < 1)
                            {
                                player[i].deathtoll[mode]++;
                            }
                        }
                    }
                }
            }
            // Heading from the dragon to danger; the walk moves 0.8 units per frame along it.
            angle = (float)Math.Atan2(danger.position.Z - position.Z, danger.position.X - position.X);
            velocity.X = 0.8f * (float)Math.Cos(angle);
            velocity.Z = 0.8f * (float)Math.Sin(angle);
            positionFormer = position;
            if (step == 1)
            {
                // Turns the dragon to face its heading and keeps it on the ground.
                rotation.Y = -angle - 1.57f;
                position.Y = 0;
                position.X += velocity.X;
                position.Z += velocity.Z;
                // Arrival means within 2 units in both X and Z. The dragon then picks a new danger
                // from chase and starts spinning from rest.
                if (danger.position.X > position.X - 2 &&
                    danger.position.X < position.X + 2 &&
                    danger.position.Z > position.Z - 2 &&
                    danger.position.Z < position.Z + 2)
                {
                    danger.position = chase.position;
                    step = 2;
                    speed = 0;
                }
            }
            else if (step == 2)
            {
                // The spin rate grows by 0.005 per frame, so it passes 0.5 after about 100 frames.
                rotation.Y += speed;
                speed += .005f;
                if (speed > .5f)
                {
                    // Flames start at the dragon with headings 0.785 apart, a full circle over
                    // eight slots. A boss gets all eight, and a normal dragon gets the four even
                    // ones, a quarter turn apart.
                    for (int i = 0; i < flame.Length; i++)
                    {
                        if (bossy || i % 2 == 0)
                        {
                            flame[i].position = position;
                            flame[i].rotation.Y = rotation.Y + .785f * i;
                            flame[i].visible = true;
                        }
                    }
                    turnspeed = .1f;
                    step = 3;
                }
            }
            else if (step == 3)
            {
                // Spinning down at 0.0012 per frame takes about 420 frames from just above 0.5;
                // meanwhile the released flames travel through updateFire.
                rotation.Y += speed;
                speed-=.0012f;
                if (speed <= 0)
                {
                    // At rest, the dragon withdraws the flames, picks a fresh danger point and
                    // restarts the walk.
                    danger.position = chase.position;
                    step = 1;
                    for (int i = 0; i < flame.Length; i++)
                    {
                        flame[i].visible = false;
                    }
                }
            }
            // This runs once, on the frame the dragon dies, while it is still visible: the next
            // frame's first block hides it.
            if (health < 1 && visible)
            {
                dropDiamond();
                for (int i = 0; i < flame.Length; i++)
                {
                    flame[i].visible = false;
                }
            }
        }
        /// <summary>
        /// Plays the death sound, then shows the diamond at the dragon on 5 of the 20 values
        /// random.Next(20) can return, which is a 25% chance. updateEnemy calls it on the killing
        /// frame.
        /// </summary>
        public void dropDiamond()
        {
            slain.Play();
            if(random.Next(20) < 5)
            {
                diamond.visible = true;
                diamond.position = position;
            }
        }
        public void checkDiamond(Player[] player, int mode)
        {
            // Spins the diamond 0.1 radians per call, even while it is hidden.
            diamond.rotation.Y += .1f;
            for (int i = 0; i < player.Length; i++) {
                // A player collects the diamond within 8 units of its centre in X and Z (5 plus
                // 3). The first such player in array order gets 3 cash for the mode, and hiding
                // the diamond stops later players from also collecting it.
                if (player[i].exist && player[i].alive && diamond.visible &&
                    player[i].position.X + 5 > diamond.position.X - 3 &&
                    player[i].position.X - 5 < diamond.position.X + 3 &&
                    player[i].position.Z + 5 > diamond.position.Z - 3 &&
                    player[i].position.Z - 5 < diamond.position.Z + 3)
                {
                    player[i].cash[mode] += 3;
                    profit.Play();
                    diamond.visible = false;
                }
            }
        }
        /// <summary>
        /// Moves one flame and checks it against every player. Turning 0.015 radians per frame at
        /// 1.5 units per frame bends the flame along a circle of radius about 1.5 / 0.015 = 100
        /// units. A hit needs the dragon visible, an existing living player with shieldTime below
        /// 1, and the player within killzone + 4 on all three axes.
        /// </summary>
        public void updateFire(GameObject flames, Player[] player)
        {
            flames.rotation.Y += .015f;
            flames.velocity.X = 1.5f * (float)Math.Cos(flames.rotation.Y);
            flames.velocity.Z = 1.5f * (float)Math.Sin(flames.rotation.Y);
            flames.position += flames.velocity;
            for (int i = 0; i < player.Length; i++)
            {
                if (player[i].exist && player[i].alive && visible && player[i].shieldTime < 1 &&
                    player[i].position.X + (killzone+4) > flames.position.X &&
                    player[i].position.X - (killzone+4) < flames.position.X &&
                    player[i].position.Y + (killzone+4) > flames.position.Y &&
                    player[i].position.Y - (killzone+4) < flames.position.Y &&
                    player[i].position.Z + (killzone+4) > flames.position.Z &&
                    player[i].position.Z - (killzone+4) < flames.position.Z)
                {
                    // Hearts are removed from the last visible one downward. A normal flame takes
                    // one heart and vanishes, except that it stays visible after taking heart 0. A
                    // boss flame never breaks, so one contact clears every visible heart and
                    // kills.
                    for (int j = player[i].heart.Length - 1; j >= 0; j--)
                    {
                        if (player[i].heart[j].visible)
                        {
                            player[i].heart[j].visible = false;
                            if (j == 0)
                            {
                                // Losing heart 0 kills the player: the player is grounded,
                                // switched to the ghost model and stops casting.
                                player[i].alive = false;
                                player[i].position.Y = 0;
                                player[i].model = player[i].ghost;
                                player[i].casting = false;
                            }
                            if (!bossy)
                            {
                                if(j>0)
                                flames.visible = false;
                                break;
                            }
                        }

                    }
                    // The hurt sound plays on every contact frame, even when no visible heart was
                    // left to remove.
                    player[i].ouch.Play();
                }
            }
        }
        /// <summary>
        /// Places the dragon 200 units from spawnPoint at a random heading in [0, 6.28) radians,
        /// using sin for X and cos for Z, and keeps its current Y. Restoring health to 10 and step
        /// to 0 makes the next updateEnemy start a fresh walk; flames and the diamond are left as
        /// they were.
        /// </summary>
        public void spawn(Vector3 spawnPoint)
        {
            direction = (float)(random.NextDouble() * 6.28);
            position.X = spawnPoint.X + 200 * (float)(Math.Sin(direction));
            position.Z = spawnPoint.Z + 200 * (float)(Math.Cos(direction));
            visible = true;
            step = 0;
            health = 10;
        }
    }
}
