// Stand-in of the game's script API (ScriptHookVDotNet v3): the player's weapons and the peds'
// eyes, as the game plays them. Once a frame, after the input, Attack just pressed:
// - with a gun in hand hits the entity nearest the aim point (the input's `aim`) within 3 m: a ped
//   dies, anything hit is damaged by the player and that weapon; the player is shooting that frame;
// - with a thrown weapon spends one and lands it at the aim point, or at the player's feet, where
//   the projectile natives find it for 10 s; an explosive destroys the vehicles and kills the peds
//   within 5 m, a molotov damages what stands within 3 m.
// A ped sees what is within 50 m (this world has no walls), in front within 60 degrees of its heading.
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA
{
    internal static class Combat
    {
        /// <summary>Where the player aims (the input's `aim X Y Z`), or null (`aim off`).</summary>
        public static Vector3? Aim;
        /// <summary>The game time of the player's last shot.</summary>
        public static int ShotAt = -1;

        static readonly List<(WeaponHash type, Vector3 at, Ped owner, int time)> projectiles = new List<(WeaponHash, Vector3, Ped, int)>();
        static readonly WeaponHash[] Melee = { WeaponHash.Unarmed, WeaponHash.Bottle, WeaponHash.Crowbar, WeaponHash.Flashlight };
        static readonly WeaponHash[] Thrown = { WeaponHash.BZGas, WeaponHash.Molotov, WeaponHash.StickyBomb };
        static readonly WeaponHash[] Explosive = { WeaponHash.StickyBomb };

        public static void Reset()
        {
            Aim = null;
            ShotAt = -1;
            projectiles.Clear();
        }

        /// <summary>The player's attack in this frame.</summary>
        public static void Step()
        {
            Ped player = Game.Player.Character;
            WeaponHash weapon = player.Weapons.Current;
            if (!Runtime.IsJustPressed(Control.Attack) || player.IsDead || Melee.Contains(weapon)) return;
            if (!Thrown.Contains(weapon))
            {
                ShotAt = Runtime.GameTime;
                Entity hit = Aim == null ? null : World.Nearest<Entity>(Aim.Value, 3f, e => e != player && e != player.CurrentVehicle);
                if (hit is Ped) hit.Health = 0;
                hit?.Damage(player, weapon);
                return;
            }
            if (!player.Weapons.Spend(weapon)) return;
            Vector3 at = Aim ?? player.Position;
            projectiles.Add((weapon, at, player, Runtime.GameTime));
            bool explosive = Explosive.Contains(weapon);
            float reach = explosive ? 5f : weapon == WeaponHash.Molotov ? 3f : 0f;
            foreach (Entity e in World.entities.Where(e => e.Position.DistanceTo(at) <= reach && (!explosive || e is Ped || e is Vehicle)).ToList())
            {
                if (explosive) e.Health = 0;
                e.Damage(player, weapon);
            }
        }

        static bool Projectile(int type, bool ownedByPlayer, System.Func<Vector3, bool> place) =>
            projectiles.Any(p => (int)p.type == type && Runtime.GameTime - p.time < 10000 && (!ownedByPlayer || p.owner == Game.Player.Character) && place(p.at));

        /// <summary>IS_PROJECTILE_TYPE_IN_AREA: a projectile of that type in the box between the two corners.</summary>
        public static bool ProjectileInArea(Vector3 a, Vector3 b, int type, bool ownedByPlayer) =>
            Projectile(type, ownedByPlayer, p => Between(p.X, a.X, b.X) && Between(p.Y, a.Y, b.Y) && Between(p.Z, a.Z, b.Z));

        /// <summary>IS_PROJECTILE_TYPE_WITHIN_DISTANCE: a projectile of that type within the distance of the place.</summary>
        public static bool ProjectileWithin(Vector3 at, float distance, int type, bool ownedByPlayer) =>
            Projectile(type, ownedByPlayer, p => p.DistanceTo(at) <= distance);

        static bool Between(float v, float a, float b) => v >= System.Math.Min(a, b) && v <= System.Math.Max(a, b);

        /// <summary>A ped's eyes: the target within 50 m (this world has no walls).</summary>
        public static bool Sees(Entity looker, Entity target) => looker != null && target != null && looker.Position.DistanceTo(target.Position) <= 50f;

        /// <summary>HAS_ENTITY_CLEAR_LOS_TO_ENTITY_IN_FRONT: the target seen and within 60 degrees of the looker's heading.</summary>
        public static bool SeesInFront(Entity looker, Entity target)
        {
            if (!Sees(looker, target)) return false;
            Vector3 ahead = looker.GetOffsetPosition(new Vector3(0f, 1f, 0f)) - looker.Position, to = target.Position - looker.Position;
            float flat = (float)System.Math.Sqrt(to.X * to.X + to.Y * to.Y);
            return flat == 0f || (ahead.X * to.X + ahead.Y * to.Y) / flat >= (float)System.Math.Cos(System.Math.PI / 3);
        }
    }
}
