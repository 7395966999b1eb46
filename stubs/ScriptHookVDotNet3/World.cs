// Stand-in of the game's script API (ScriptHookVDotNet v3): the world, in memory. At start it holds
// the map (Map.txt): the objects that the mod looks up at fixed places, and the interiors it asks
// about. What is created gets a fresh handle and stays until it is deleted; searches look through
// the map's objects and what was created alike.
// Each frame, Step does the game's part: the player gets in and out of vehicles, peds follow their
// tasks, cops who fight the player report them and give up on a player who keeps away. A ped's
// weapons: what it has, what is in its hand, and the thrown ones it has left.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public static class World
    {
        internal static readonly List<Entity> entities = new List<Entity>();
        internal static readonly List<Blip> blips = new List<Blip>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        /// <summary>The map's interiors: each an id and the box it fills, around its centre.</summary>
        static readonly List<(int id, Vector3 centre, Vector3 size)> interiors = new List<(int, Vector3, Vector3)>();
        static int nextHandle = 1;

        internal static int NewHandle() => nextHandle++;

        internal static void Reset()
        {
            entities.Clear();
            blips.Clear();
            cameras.Clear();
            RenderingCamera = null;
            Game.Player = new Player(new Ped(new Model(PedHash.FreemodeMale01), Vector3.Zero, 0f));
            entities.Add(Game.Player.Character);
            LoadMap();
        }

        /// <summary>Puts the map's objects in the world and notes its interiors.</summary>
        static void LoadMap()
        {
            interiors.Clear();
            using (var reader = new StreamReader(typeof(World).Assembly.GetManifestResourceStream("Map.txt")))
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    string[] f = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (f.Length == 0) continue;
                    float N(int i) => float.Parse(f[i], CultureInfo.InvariantCulture);
                    if (f[0] == "interior")
                        interiors.Add((int.Parse(f[1]), new Vector3(N(2), N(3), N(4)), new Vector3(N(5), N(6), N(7))));
                    else
                        entities.Add(new Prop(int.TryParse(f[0], out int hash) ? new Model(hash) : new Model(f[0]), new Vector3(N(1), N(2), N(3)), f.Length > 4 ? N(4) : 0f));
                }
        }

        /// <summary>The id of the map's interior that holds the place, else 0.</summary>
        internal static int InteriorAt(Vector3 p) =>
            interiors.FirstOrDefault(i => System.Math.Abs(p.X - i.centre.X) <= i.size.X / 2 && System.Math.Abs(p.Y - i.centre.Y) <= i.size.Y / 2 && System.Math.Abs(p.Z - i.centre.Z) <= i.size.Z / 2).id;

        static Camera renderingCamera;
        static readonly Camera gameplayCamera = new Camera(Vector3.Zero, Vector3.Zero, 50f);
        /// <summary>Never null, as in the game: with no script camera set, the gameplay camera.</summary>
        public static Camera RenderingCamera { get => renderingCamera ?? gameplayCamera; set => renderingCamera = value; }
        public static bool Blackout { get; set; }
        public static Weather Weather { get; set; }
        public static TimeSpan CurrentTimeOfDay { get; set; } = new TimeSpan(12, 0, 0);

        /// <summary>The game's part of a frame, after the input: Enter, the peds' tasks, the wanted level.</summary>
        internal static void Step()
        {
            Ped player = Game.Player.Character;
            player.IsTryingToEnterALockedVehicle = false;
            if (Runtime.IsJustPressed(Control.Enter))
            {
                Vehicle vehicle = player.CurrentVehicle ?? Nearest<Vehicle>(player.Position, 5f, v => v.Exists() && !v.IsDead);
                if (player.CurrentVehicle != null) player.SetIntoVehicle(null, VehicleSeat.Any);
                else if (vehicle?.LockStatus == VehicleLockStatus.Locked) player.IsTryingToEnterALockedVehicle = true;
                else if (vehicle != null) player.SetIntoVehicle(vehicle, VehicleSeat.Driver);
            }
            foreach (Ped ped in entities.OfType<Ped>().Where(p => p.MoveTarget != null && p.IsAlive).ToList())
            {
                Entity mover = (Entity)ped.CurrentVehicle ?? ped;
                Vector3 to = ped.MoveTarget() - mover.Position;
                float step = ped.MoveSpeed * Game.LastFrameTime, distance = to.Length();
                if (mover.IsPositionFrozen || distance < 0.01f) continue;
                if (to.X != 0f || to.Y != 0f) mover.Heading = (float)(System.Math.Atan2(-to.X, to.Y) * 180.0 / System.Math.PI);
                mover.Position += distance <= step ? to : to * (step / distance);
            }
            Game.Player.Police();
        }

        static T Add<T>(T e) where T : Entity
        {
            entities.Add(e);
            return e;
        }

        public static Ped CreatePed(Model model, Vector3 position, float heading = 0f) => Add(new Ped(model, position, heading));
        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading = 0f) => Add(new Vehicle(model, position, heading));
        public static Prop CreateProp(Model model, Vector3 position, bool dynamic, bool placeOnGround) => Add(new Prop(model, position, 0f));
        public static Prop CreateProp(Model model, Vector3 position, Vector3 rotation, bool dynamic, bool placeOnGround) => Add(new Prop(model, position, 0f) { Rotation = rotation });
        public static Prop CreatePropNoOffset(Model model, Vector3 position, bool dynamic) => CreateProp(model, position, dynamic, false);
        public static Prop CreatePropNoOffset(Model model, Vector3 position, Vector3 rotation, bool dynamic) => CreateProp(model, position, rotation, dynamic, false);

        internal static Blip AddBlip(Vector3 position, Entity entity)
        {
            var b = new Blip(position, entity);
            blips.Add(b);
            Runtime.Show("blip created", b.Describe());
            return b;
        }

        public static Blip CreateBlip(Vector3 position) => AddBlip(position, null);
        public static Blip CreateBlip(Vector3 position, float radius) => AddBlip(position, null);

        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fov)
        {
            var c = new Camera(position, rotation, fov);
            cameras.Add(c);
            return c;
        }

        public static void DestroyAllCameras()
        {
            cameras.Clear();
            RenderingCamera = null;
        }

        public static Prop[] GetNearbyProps(Vector3 position, float radius, params Model[] models) =>
            entities.OfType<Prop>().Where(e => e.Position.DistanceTo(position) <= radius && (models == null || models.Length == 0 || models.Contains(e.Model))).ToArray();

        public static float GetGroundHeight(Vector2 position) => 0f;
        public static float GetGroundHeight(Vector3 position) => 0f;
        /// <summary>What lies ten metres ahead of the player: the nearest created entity there, if any.</summary>
        public static RaycastResult GetCrosshairCoordinates()
        {
            Vector3 at = Game.Player.Character.GetOffsetPosition(new Vector3(0f, 10f, 0f));
            return new RaycastResult(Nearest<Entity>(at, 2f, e => e != Game.Player.Character));
        }

        /// <summary>The entity of that kind nearest the place within the radius that also passes the check, else null.</summary>
        internal static T Nearest<T>(Vector3 at, float radius, Func<T, bool> also) where T : Entity =>
            entities.OfType<T>().Where(e => e.Position.DistanceTo(at) <= radius && also(e)).OrderBy(e => e.Position.DistanceTo(at)).FirstOrDefault();

        public static void AddExplosion(Vector3 position, ExplosionType type, float radius, float cameraShake, Ped owner = null, bool aubidble = true, bool invisible = false) { }
        public static RelationshipGroup AddRelationshipGroup(string name) => new RelationshipGroup(Game.GenerateHash(name));
        public static void TransitionToWeather(Weather weather, float duration) => Weather = weather;

        public static void DrawMarker(MarkerType type, Vector3 pos, Vector3 dir, Vector3 rot, Vector3 scale, Color color, bool bobUpAndDown = false, bool faceCamera = false, bool rotateY = false, string textueDict = null, string textureName = null, bool drawOnEntity = false) { }
    }

    public struct RaycastResult
    {
        internal RaycastResult(Entity hitEntity) { HitEntity = hitEntity; }

        public Entity HitEntity { get; }
    }

    public static class Game
    {
        public static Player Player { get; internal set; }
        public static int GameTime => Runtime.GameTime;
        public static float LastFrameTime => Runtime.FrameMs / 1000f;
        public static bool IsCutsceneActive => false;
        public static bool IsNightVisionActive { get; set; }
        public static InputMethod LastInputMethod => InputMethod.MouseAndKeyboard;

        static Game() { Runtime.Reset(); }

        public static bool IsControlPressed(Control control) => Runtime.IsPressed(control);
        public static bool IsControlJustPressed(Control control) => Runtime.IsJustPressed(control);
        public static bool IsControlJustReleased(Control control) => Runtime.IsJustReleased(control);
        public static bool IsKeyPressed(System.Windows.Forms.Keys key) => Runtime.IsKeyDown(key);
        public static void DisableControlThisFrame(Control control) { }
        public static void DisableAllControlsThisFrame() { }
        public static void DoAutoSave() { }

        /// <summary>The game's name hash: Jenkins one-at-a-time over the lower-cased name.</summary>
        public static int GenerateHash(string input)
        {
            uint h = 0;
            foreach (char c in (input ?? "").ToLowerInvariant())
            {
                h += (byte)c;
                h += h << 10;
                h ^= h >> 6;
            }
            h += h << 3;
            h ^= h >> 11;
            h += h << 15;
            return unchecked((int)h);
        }
    }

    public static class GameplayCamera
    {
        public static float FieldOfView { get; set; } = 50f;
        public static float RelativeHeading { get; set; }
        public static float RelativePitch { get; set; }
        public static Vector3 Rotation { get; set; }
    }

    public static class Audio
    {
        static int nextSound = 1;
        public static int PlaySoundFrontend(string soundFile, string soundSet = null) => nextSound++;
        public static void StopSound(int id) { }
        public static void ReleaseSound(int id) { }
        public static void SetAudioFlag(AudioFlags flag, bool toggle) { }
    }

    public sealed class TaskInvoker
    {
        readonly Ped ped;
        internal TaskInvoker(Ped ped) { this.ped = ped; }

        public void ClearAll() => ped.MoveTarget = null;
        public void ClearAllImmediately() => ped.MoveTarget = null;
        public void SlideTo(Vector3 position, float heading) { ped.Position = position; ped.Heading = heading; }
        public void FightAgainst(Ped target, int duration = -1) => ped.Fights = target;
        public void FightAgainstHatedTargets(float radius, int duration = -1) { }
        public void PlayAnimation(string animDict, string animName, float speed, int duration, AnimationFlags flags) { }
        public void EnterVehicle(Vehicle vehicle, VehicleSeat seat = VehicleSeat.Driver, int timeout = -1, float speed = 1f, EnterVehicleFlags flag = EnterVehicleFlags.None) => ped.SetIntoVehicle(vehicle, seat);
        public void LeaveVehicle(LeaveVehicleFlags flags = LeaveVehicleFlags.None) => ped.SetIntoVehicle(null, VehicleSeat.Any);
        public void Cower(int duration) { }
        public void DriveTo(Vehicle vehicle, Vector3 target, float radius, float speed, DrivingStyle style = DrivingStyle.Normal) => ped.Go(() => target, speed);
        public void WanderAround() { }
        public void WanderAround(Vector3 position, float radius) { }
        public void Wait(int duration) { }
        public void StartHeliMission(Vehicle heli, Vector3 target, VehicleMissionType missionType, float cruiseSpeed, float targetReachedDist, int flightHeight, int minHeight, float unk = -1f, HeliMissionFlags missionFlags = HeliMissionFlags.None) => ped.Go(() => AboveGround(target, minHeight), cruiseSpeed);
        /// <summary>A heli keeps at least its minimum height above the ground (z 0).</summary>
        internal static Vector3 AboveGround(Vector3 target, float minHeight) => new Vector3(target.X, target.Y, System.Math.Max(target.Z, minHeight));
        public void StartVehicleMission(Vehicle vehicle, Vector3 target, VehicleMissionType missionType, float cruiseSpeed, VehicleDrivingFlags drivingFlags, float targetReachedDist, float straightLineDist, bool driveAgainstTraffic = true) => ped.Go(() => target, cruiseSpeed);
        public void StartVehicleMission(Vehicle vehicle, Ped target, VehicleMissionType missionType, float cruiseSpeed, VehicleDrivingFlags drivingFlags, float targetReachedDist, float straightLineDist, bool driveAgainstTraffic = true) => ped.Go(() => target.Position, cruiseSpeed);
        public void ShootAt(Ped target, int duration = -1, FiringPattern pattern = FiringPattern.Default) { }
        public void AimAt(Entity target, int duration = -1) { }
        public void RunTo(Vector3 position, bool ignorePaths = false, int timeout = -1) => ped.Go(() => position, 0f);
        public void FollowToOffsetFromEntity(Entity target, Vector3 offset, float movementSpeed, int timeout = -1, float distanceToFollow = 10f, bool persistFollowing = true) => ped.Go(() => target.GetOffsetPosition(offset), movementSpeed);
    }

    public sealed class WeaponCollection
    {
        readonly Dictionary<WeaponHash, int> ammo = new Dictionary<WeaponHash, int>();

        /// <summary>The weapon in hand: one that the ped has, put there by Give (equipNow), Select or the input's `weapon`.</summary>
        internal WeaponHash Current { get; private set; } = WeaponHash.Unarmed;

        public void Give(WeaponHash weapon, int ammoCount, bool equipNow, bool isAmmoLoaded)
        {
            ammo[weapon] = (ammo.TryGetValue(weapon, out int a) ? a : 0) + ammoCount;
            if (equipNow) Current = weapon;
        }

        public bool HasWeapon(WeaponHash weapon) => ammo.ContainsKey(weapon);

        public bool Select(WeaponHash weapon, bool equipNow = true)
        {
            if (!HasWeapon(weapon) && weapon != WeaponHash.Unarmed) return false;
            Current = weapon;
            return true;
        }

        /// <summary>The input's `weapon`: one that the player lacks is theirs from the game's save, with ammo; then it is in hand.</summary>
        internal void Own(WeaponHash weapon)
        {
            if (!HasWeapon(weapon) && weapon != WeaponHash.Unarmed) Give(weapon, 250, false, true);
            Select(weapon);
        }

        /// <summary>Spends one of a thrown weapon; the last one gone, the ped no longer has it.</summary>
        internal bool Spend(WeaponHash weapon)
        {
            if (!ammo.TryGetValue(weapon, out int a) || a <= 0) return false;
            if (a > 1) ammo[weapon] = a - 1;
            else { ammo.Remove(weapon); Current = WeaponHash.Unarmed; }
            return true;
        }
    }
}
