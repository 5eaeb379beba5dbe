/*
 * Drives Dragon.updateEnemy and Dragon.checkDiamond directly, frame by frame, against players and
 * dragons built the way Game1 builds them, then checks health, hearts, part visibility, kill
 * counts and cash. hero and dragon do the setup, hit lays a player's attack part on a dragon, and
 * run steps a dragon until its step counter reaches a wanted value. Every updateEnemy call passes
 * mode 0, so kills are read from deathtoll[0]; the diamond test passes mode 1 and reads cash[1].
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Boxed_In
{
    /// <summary>
    /// Runs dragons frame by frame against players made as Game1 makes them.
    /// </summary>
    public class DragonTests
    {
        /// <summary>
        /// One shared sound, given to every player and dragon the tests build.
        /// </summary>
        static readonly SoundEffect blank = new SoundEffect(new byte[2], 22050, AudioChannels.Mono);

        static Player hero(string type, float x, float z)
        {
            Player p = new Player(type, new Vector3(x, 0, z));
            p.ouch = blank;
            p.soul = blank;
            return p;
        }

        static Dragon dragon(bool bossy)
        {
            Dragon d = new Dragon(5);
            d.bossy = bossy;
            // A seeded Random makes anything the dragon draws from random come out the same on
            // every run.
            d.random = new Random(1);
            d.slain = blank;
            d.profit = blank;
            d.spawn(Vector3.Zero);
            return d;
        }

        /// <summary>
        /// Shows a part right on the dragon.
        /// </summary>
        static void hit(GameObject part, Dragon d)
        {
            part.visible = true;
            part.position = d.position;
        }

        static void run(Dragon d, Player[] p, int step)
        {
            // The 1000-frame cap keeps a dragon that never reaches the wanted step from looping
            // forever; the assert below then fails instead.
            for (int frame = 0; frame < 1000 && d.step != step; frame++)
            {
                d.updateEnemy(p, 0);
            }
            Assert.Equal(step, d.step);
        }

        [Fact]
        public void spawnPlacesAFreshDragon200Away()
        {
            Dragon d = dragon(false);
            // Step and health are set to other values first, so the asserts show that spawn resets
            // them to 0 and 10.
            d.step = 3;
            d.health = 0;
            d.spawn(new Vector3(30, 0, -40));
            Assert.Equal(200, Vector2.Distance(new Vector2(d.position.X, d.position.Z), new Vector2(30, -40)), 3);
            Assert.True(d.visible);
            Assert.Equal(10, d.health);
            Assert.Equal(0, d.step);
        }

        [Fact]
        public void dragonsChaseLivingPlayersSpinAndReleaseFlames()
        {
            // The dead Archer and the non-existing Necromancer sit far off at 1000 and -1000; the
            // danger point is expected between the two living heroes, so they must be ignored.
            Player[] p = { hero("Wizard", 100, 0), hero("Warrior", 0, 0), hero("Archer", 1000, 1000), hero("Necromancer", -1000, -1000) };
            p[2].alive = false;
            p[3].exist = false;
            foreach (Player q in p)
            {
                // The flame test shows a shieldTime of 1 keeps hearts, so flames released during
                // the run leave these heroes unhurt.
                q.shieldTime = 1;
            }
            foreach (Dragon d in new[] { dragon(false), dragon(true) })
            {
                d.updateEnemy(p, 0);
                Assert.Equal(1, d.step);
                Assert.InRange(d.danger.position.X, 0, 100);
                Assert.InRange(d.danger.position.Z, -50, 50);
                // One frame moves the dragon 0.8 from where it stood before.
                Assert.Equal(0.8, Vector3.Distance(d.position, d.positionFormer), 3);
                Vector3 target = d.danger.position;
                run(d, p, 2);
                Assert.InRange(d.position.X - target.X, -2, 2);
                Assert.InRange(d.position.Z - target.Z, -2, 2);
                run(d, p, 3);
                for (int i = 0; i < d.flame.Length; i++)
                {
                    // At step 3 the boss lights every flame, a normal dragon only the
                    // even-numbered ones.
                    Assert.Equal(d.bossy || i % 2 == 0, d.flame[i].visible);
                }
                run(d, p, 1);
                // Cycling back round to step 1 puts out every flame.
                Assert.DoesNotContain(d.flame, f => f.visible);
            }
        }

        [Fact]
        public void flamesTakeHeartsUnlessShielded()
        {
            Player burnt = hero("Wizard", 0, 0), shielded = hero("Archer", 0, 0), killed = hero("Warrior", 0, 0);
            shielded.shieldTime = 1;
            // GetUninitializedObject makes a Model without running any constructor; the test only
            // checks that this same reference ends up in the player's model.
            killed.ghost = (Model)RuntimeHelpers.GetUninitializedObject(typeof(Model));
            Dragon normal = dragon(false), boss = dragon(true);
            normal.flame[0].visible = true;
            normal.updateEnemy(new[] { burnt, shielded }, 0);
            boss.flame[0].visible = true;
            boss.updateEnemy(new[] { killed }, 0);
            // A normal dragon's flame takes one heart, the last one, and goes out; a boss flame
            // takes all five, and the player dies and gets the ghost model.
            Assert.Equal(new[] { true, true, true, true, false }, burnt.heart.Select(h => h.visible));
            Assert.True(burnt.alive);
            Assert.False(normal.flame[0].visible);
            Assert.All(shielded.heart, h => Assert.True(h.visible));
            Assert.All(killed.heart, h => Assert.False(h.visible));
            Assert.False(killed.alive);
            Assert.Same(killed.ghost, killed.model);
        }

        [Fact]
        public void wizardFireIceAndWave()
        {
            Dragon burnt = dragon(false), iced = dragon(false), pushed = dragon(false);
            Player[] p = { hero("Wizard", 0, 0) };
            hit(p[0].fire, burnt);
            burnt.updateEnemy(p, 0);
            // Fire deals 30, taking health from 10 to -20, hides itself and credits the kill in
            // mode 0's slot.
            Assert.Equal(-20, burnt.health);
            Assert.False(p[0].fire.visible);
            Assert.Equal(1, p[0].deathtoll[0]);
            // Standing 10 west of the dragon, the ice faces it at a Y rotation of -1.57.
            Player[] q = { hero("Wizard", iced.position.X - 10, iced.position.Z) };
            hit(q[0].ice, iced);
            // Facing away, at 1.57, the ice does nothing; facing the dragon, it takes 3, so 10
            // goes to 7.
            q[0].ice.rotation.Y = 1.57f;
            iced.updateEnemy(q, 0);
            Assert.Equal(10, iced.health);
            q[0].ice.rotation.Y = -1.57f;
            iced.updateEnemy(q, 0);
            Assert.Equal(7, iced.health);
            Player[] r = { hero("Wizard", pushed.position.X - 10, pushed.position.Z) };
            hit(r[0].wave, pushed);
            r[0].waveTime = 1;
            float x = pushed.position.X;
            pushed.updateEnemy(r, 0);
            // With waveTime set, the wave pushes the dragon about 10 in +X, away from the wizard,
            // and deals no damage.
            Assert.InRange(pushed.position.X - x, 9, 11);
            Assert.Equal(10, pushed.health);
        }

        [Fact]
        public void warriorSwordAxeAndSpikes()
        {
            Dragon d = dragon(false), boss = dragon(true);
            // Health 100 keeps every hit in this test from killing.
            d.health = 100;
            boss.health = 100;
            Player[] p = { hero("Warrior", 0, 0) };
            Player w = p[0];
            w.step = 1;
            hit(w.sword, d);
            // With the warrior at step 1, a Z rotation of -1 deals nothing while -1.2 deals 10.
            w.sword.rotation.Z = -1;
            d.updateEnemy(p, 0);
            Assert.Equal(100, d.health);
            hit(w.sword, d);
            w.sword.rotation.Z = -1.2f;
            d.updateEnemy(p, 0);
            Assert.Equal(90, d.health);
            w.sword.visible = false;
            hit(w.axe, d);
            // An axe at height 5 deals nothing; at 6 it deals 3.
            w.axe.position.Y = 5;
            d.updateEnemy(p, 0);
            Assert.Equal(90, d.health);
            hit(w.axe, d);
            w.axe.position.Y = 6;
            d.updateEnemy(p, 0);
            Assert.Equal(87, d.health);
            w.axe.visible = false;
            hit(w.spikes[0], d);
            hit(w.spikes[1], d);
            d.updateEnemy(p, 0);
            Assert.Equal(85, d.health);
            hit(w.spikes[0], boss);
            hit(w.spikes[1], boss);
            boss.updateEnemy(p, 0);
            // Two spikes take 2 from a normal dragon but only 1 from the boss.
            Assert.Equal(99, boss.health);
        }

        [Fact]
        public void archerArrowsDaggersAndTrap()
        {
            Dragon d = dragon(false), boss = dragon(true), trapped = dragon(false);
            d.health = 100;
            Player[] p = { hero("Archer", 0, 0) };
            Player a = p[0];
            // Slots 0, 5 and 25 sit inside the damaging range and 26 just past it; together they
            // take 32, and the assert below expects 0 and 5 hidden while 25 and 26 stay visible.
            int[] slots = { 0, 5, 25, 26 };
            foreach (int j in slots)
            {
                hit(a.arrow[j], d);
            }
            d.updateEnemy(p, 0);
            Assert.Equal(68, d.health);
            Assert.Equal(new[] { false, false, true, true }, slots.Select(j => a.arrow[j].visible));
            foreach (int j in slots)
            {
                a.arrow[j].visible = false;
            }
            // With daggerPen set, the dagger deals 10 and stays visible; on the boss, at its spawn
            // health of 10, it brings health to 0 and is hidden.
            a.daggerPen = true;
            hit(a.dagger[0], d);
            d.updateEnemy(p, 0);
            Assert.Equal(58, d.health);
            Assert.True(a.dagger[0].visible);
            hit(a.dagger[0], boss);
            boss.updateEnemy(p, 0);
            Assert.Equal(0, boss.health);
            Assert.False(a.dagger[0].visible);
            Player[] q = { hero("Archer", 0, 0) };
            hit(q[0].trap, trapped);
            Vector3 at = trapped.position;
            trapped.updateEnemy(q, 0);
            Assert.False(q[0].trap.visible);
            Assert.True(q[0].spikeTrap.visible);
            // The trap turns into a spike trap under the dragon, at Y -10 with an upward speed of
            // 5, and takes 4 from health 10.
            Assert.Equal(new Vector3(at.X, -10, at.Z), q[0].spikeTrap.position);
            Assert.Equal(5, q[0].spikeTrapVelocity);
            Assert.Equal(6, trapped.health);
        }

        [Fact]
        public void necromancerCrowDeathWavePentagramAndSkeletons()
        {
            Dragon d = dragon(false), boss = dragon(true);
            d.health = 100;
            boss.health = 100;
            Player[] p = { hero("Necromancer", 0, 0) };
            Player n = p[0];
            hit(n.crow, d);
            d.updateEnemy(p, 0);
            hit(n.crow, boss);
            boss.updateEnemy(p, 0);
            Assert.Equal(90, d.health);
            // The crow takes 10 from a normal dragon and 2 from the boss.
            Assert.Equal(98, boss.health);
            n.crow.visible = false;
            // A deathWave of 5 deals 10, is used up to 0 and shows the skull at height 13 over the
            // dragon.
            n.deathWave = 5;
            Vector3 at = d.position;
            d.updateEnemy(p, 0);
            Assert.Equal(80, d.health);
            Assert.Equal(0, n.deathWave);
            Assert.True(n.skull.visible);
            Assert.Equal(new Vector3(at.X, 13, at.Z), n.skull.position);
            n.pentime = 100;
            hit(n.pentagram, boss);
            // A pentagram on the boss raises no skeleton; on the normal dragon it raises skeleton
            // 1 with 5 health.
            boss.updateEnemy(p, 0);
            Assert.False(n.skeleton[1].visible);
            hit(n.pentagram, d);
            d.updateEnemy(p, 0);
            Assert.True(n.skeleton[1].visible);
            Assert.Equal(5, n.skelehealth[1]);
            Player[] q = { hero("Necromancer", 0, 0) };
            q[0].skeleton[0].visible = true;
            Dragon near = dragon(false), far = dragon(false);
            // The far dragon updates both before and after the near one, so the target ending on
            // the near dragon shows the nearest one wins whatever the call order.
            far.position *= 2;
            far.updateEnemy(q, 0);
            Vector3 nearAt = near.position;
            near.updateEnemy(q, 0);
            far.updateEnemy(q, 0);
            Assert.Equal(nearAt, q[0].skeletarget[0]);
        }

        [Fact]
        public void deadDragonDiesOnce()
        {
            Dragon d = dragon(false);
            d.flame[2].visible = true;
            d.flame[2].position = d.position;
            Player[] p = { hero("Wizard", 0, 0) };
            hit(p[0].fire, d);
            // Meteors that overlap in the frame the fire kills it credit no more kills.
            hit(p[0].meteor[0], d);
            hit(p[0].meteor[1], d);
            d.updateEnemy(p, 0);
            // The kill also puts out a flame lying on the dragon.
            Assert.False(d.flame[2].visible);
            // A second slain would throw.
            d.slain = null;
            d.diamond.visible = false;
            // Twenty more frames after the death must leave the dragon and its diamond hidden and
            // add no second kill.
            for (int frame = 0; frame < 20; frame++)
            {
                d.updateEnemy(p, 0);
            }
            Assert.False(d.visible);
            Assert.False(d.diamond.visible);
            Assert.Equal(1, p[0].deathtoll[0]);
        }

        [Fact]
        public void hiddenDragonTakesNoIceOrDeathWave()
        {
            Dragon d = dragon(false);
            // Health 0 makes the dragon count as already gone: ice does nothing, no kill is
            // credited, and the deathWave of 5 is neither spent nor shows a skull.
            d.health = 0;
            Player[] p = { hero("Wizard", d.position.X - 10, d.position.Z), hero("Necromancer", 0, 0) };
            hit(p[0].ice, d);
            p[0].ice.rotation.Y = -1.57f;
            p[1].deathWave = 5;
            d.updateEnemy(p, 0);
            Assert.Equal(0, d.health);
            Assert.Equal(0, p[0].deathtoll[0] + p[1].deathtoll[0]);
            Assert.Equal(5, p[1].deathWave);
            Assert.False(p[1].skull.visible);
        }

        [Fact]
        public void pentagramCreditsOnlyTheKill()
        {
            Dragon boss = dragon(true);
            boss.health = 20;
            Player[] p = { hero("Necromancer", 0, 0) };
            p[0].pentime = 100;
            hit(p[0].pentagram, boss);
            // At health 20 the first pentagram frame doesn't kill and credits nothing; the kill is
            // credited only on the second frame, when the dragon dies.
            boss.updateEnemy(p, 0);
            Assert.Equal(0, p[0].deathtoll[0]);
            boss.updateEnemy(p, 0);
            Assert.Equal(1, p[0].deathtoll[0]);
        }

        [Fact]
        public void diamondGoesToTheFirstLivingPlayerWithin8()
        {
            Dragon d = dragon(false);
            d.diamond.visible = true;
            d.diamond.position = new Vector3(50, 0, 50);
            // The Wizard is 9 off on X alone and gets nothing, the dead Warrior stands right on
            // the diamond and gets nothing, and the Archer, 7.9 off on each axis but over 11 away
            // in a straight line, collects, so each axis is expected to be checked against 8 on
            // its own.
            Player[] p = { hero("Wizard", 59, 50), hero("Warrior", 50, 50), hero("Archer", 57.9f, 42.1f) };
            p[1].alive = false;
            d.checkDiamond(p, 1);
            // The diamond pays 3 into the slot of mode 1 and then hides.
            Assert.Equal(new[] { 0, 0, 3 }, p.Select(q => q.cash[1]));
            Assert.False(d.diamond.visible);
        }
    }
}
