// Stand-in of the game's script API (ScriptHookVDotNet v3): the world's objects, kept in memory.
// What the code sets on them is stored and read back; a ped moves only by its task (World.Step),
// a vehicle with the ped that drives it, and a vehicle hooked to a cargobob with the cargobob.
// Damage and the player's shooting come from the player's attacks (Combat).
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public abstract class PoolObject
    {
        public int Handle { get; protected set; }
        internal PoolObject(int handle) { Handle = handle; }
        public abstract bool Exists();
        public abstract void Delete();
    }

    public abstract class Entity : PoolObject
    {
        internal Entity(Model model, Vector3 position, float heading) : base(World.NewHandle())
        {
            Model = model;
            Position = position;
            Heading = heading;
        }

        public Model Model { get; internal set; }
        public virtual Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public float Heading { get => Rotation.Z; set => Rotation = new Vector3(Rotation.X, Rotation.Y, value); }
        public bool IsVisible { get; set; } = true;
        public bool IsPositionFrozen { get; set; }
        public bool IsCollisionEnabled { get; set; } = true;
        public bool IsInvincible { get; set; }
        internal bool IsPersistent { get; set; }
        public int Health { get; set; } = 200;
        public int MaxHealth { get; set; } = 200;
        public bool IsDead => Health <= 0;
        public bool IsAlive => !IsDead;
        internal Entity AttachedEntity { get; private set; }
        public Blip AttachedBlip => World.blips.FirstOrDefault(b => b.Entity == this);
        public EntityBoneCollection Bones => new EntityBoneCollection(this);

        /// <summary>A point given in the entity's own frame (right, forward, up), in the world.</summary>
        public Vector3 GetOffsetPosition(Vector3 offset)
        {
            // Only the heading turns the offset here, so pitch and roll are ignored, unlike the
            // game's GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, which uses the whole rotation.
            double h = Heading * System.Math.PI / 180.0;
            float sin = (float)System.Math.Sin(h), cos = (float)System.Math.Cos(h);
            return Position + new Vector3(cos * offset.X - sin * offset.Y, sin * offset.X + cos * offset.Y, offset.Z);
        }

        public Blip AddBlip() => World.AddBlip(Position, this);

        /// <summary>
        /// The rotation is ignored and the position is copied only once, so the entity does not
        /// follow the other afterwards, unlike the game, where an attached entity moves with its
        /// parent.
        /// </summary>
        public void AttachTo(Entity entity, Vector3 position = default, Vector3 rotation = default)
        {
            AttachedEntity = entity;
            Position = entity.Position + position;
        }

        public void AttachTo(EntityBone bone, Vector3 position = default, Vector3 rotation = default) => AttachTo(bone.Owner, position, rotation);

        public void Detach() => AttachedEntity = null;
        public bool IsAttachedTo(Entity entity) => AttachedEntity == entity;
        /// <summary>Who and which weapons have damaged this entity: the player's shots and throws (Combat).</summary>
        readonly HashSet<object> damagedBy = new HashSet<object>();
        internal void Damage(Entity by, WeaponHash weapon) { damagedBy.Add(by); damagedBy.Add(weapon); }
        public bool HasBeenDamagedBy(Entity entity) => damagedBy.Contains(entity);
        public bool HasBeenDamagedBy(WeaponHash weapon) => damagedBy.Contains(weapon);

        public void Kill() => Health = 0;
        public void MarkAsNoLongerNeeded() => IsPersistent = false;
        public override bool Exists() => World.entities.Contains(this);
        public override void Delete() => World.entities.Remove(this);

        public static implicit operator int(Entity e) => e?.Handle ?? 0;
    }

    public sealed class EntityBone
    {
        internal EntityBone(Entity owner, int index) { Owner = owner; Index = index; }
        public Entity Owner { get; }
        public int Index { get; }
        /// <summary>
        /// Every bone stands at its owner's position here, while SHVDN gives that bone's own place
        /// in the world.
        /// </summary>
        public Vector3 Position => Owner.Position;
    }

    public class EntityBoneCollection
    {
        readonly Entity owner;
        internal EntityBoneCollection(Entity owner) { this.owner = owner; }
        public EntityBone this[int index] => new EntityBone(owner, index);
        /// <summary>
        /// A bone name becomes the string's .NET hash code here, not the game's bone index for that
        /// name.
        /// </summary>
        public EntityBone this[string name] => new EntityBone(owner, name.GetHashCode());
        public EntityBone this[Bone bone] => new EntityBone(owner, (int)bone);
    }

    public sealed class Prop : Entity
    {
        internal Prop(Model model, Vector3 position, float heading) : base(model, position, heading) { }
    }

    public sealed class Ped : Entity
    {
        internal Ped(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
            Task = new TaskInvoker(this);
            Weapons = new WeaponCollection();
        }

        public TaskInvoker Task { get; }
        public WeaponCollection Weapons { get; }
        public Vehicle CurrentVehicle { get; internal set; }
        public RelationshipGroup RelationshipGroup { get; set; }
        public bool CanSwitchWeapons { get; set; } = true;
        public bool AlwaysKeepTask { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public bool CanBeTargetted { get; set; } = true;
        public bool CanBeShotInVehicle { get; set; } = true;
        public bool CanBeDraggedOutOfVehicle { get; set; } = true;
        public int Accuracy { get; set; } = 50;
        public int Armor { get; set; }
        public float SeeingRange { get; set; }
        public float HearingRange { get; set; }
        public float VisualFieldPeripheralRange { get; set; }
        public bool IsEnemy { get; set; }
        IntPtr memory;
        /// <summary>The ped's own block of memory, laid out as far as the code reads it: at +32 a pointer to the model info, which holds the model hash at +24.</summary>
        public IntPtr MemoryAddress => memory != IntPtr.Zero ? memory : (memory = NewMemory(Model.Hash));

        /// <summary>
        /// Unlike SHVDN, which points into the game's own ped, this allocates a new unmanaged block
        /// on first read, holding only the model info pointer and hash.
        /// </summary>
        static IntPtr NewMemory(int modelHash)
        {
            IntPtr ped = System.Runtime.InteropServices.Marshal.AllocHGlobal(40), info = System.Runtime.InteropServices.Marshal.AllocHGlobal(32);
            System.Runtime.InteropServices.Marshal.WriteIntPtr(ped, 32, info);
            System.Runtime.InteropServices.Marshal.WriteInt64(info, 24, (uint)modelHash);
            return ped;
        }
        public bool IsShooting => this == Game.Player.Character && Combat.ShotAt == Runtime.GameTime;
        public bool IsTryingToEnterALockedVehicle { get; internal set; }
        /// <summary>Where the ped's go-to, drive or heli task takes it (and the vehicle it is in), and how fast; null with no such task.</summary>
        internal Func<Vector3> MoveTarget;
        internal float MoveSpeed;
        /// <summary>A cop (SET_PED_AS_COP), and whom the ped's fight task is against.</summary>
        internal bool IsCop;
        internal Ped Fights;

        internal void Go(Func<Vector3> target, float speed)
        {
            MoveTarget = target;
            MoveSpeed = speed > 0f ? speed : 10f;
        }

        public bool IsInVehicle() => CurrentVehicle != null;
        public bool IsInVehicle(Vehicle vehicle) => CurrentVehicle == vehicle;
        public bool IsSittingInVehicle() => CurrentVehicle != null;
        public bool IsSittingInVehicle(Vehicle vehicle) => CurrentVehicle == vehicle;
        /// <summary>
        /// Always false here, even against the ped named in Fights, where SHVDN asks the game.
        /// </summary>
        public bool IsInCombatAgainst(Ped target) => false;

        public void SetIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            CurrentVehicle = vehicle;
            MoveTarget = null; // seated, the ped has ended its run
            if (vehicle != null)
            {
                vehicle.seats[seat] = this;
                Carry(vehicle.Position);
            }
        }

        /// <summary>Set by the mod, the ped stands at that place, out of its vehicle; the vehicle that it sits in carries it along (Carry).</summary>
        public override Vector3 Position
        {
            get => base.Position;
            set { CurrentVehicle = null; base.Position = value; }
        }

        internal void Carry(Vector3 position) => base.Position = position;
    }

    public sealed class Vehicle : Entity
    {
        internal readonly Dictionary<VehicleSeat, Ped> seats = new Dictionary<VehicleSeat, Ped>();

        internal Vehicle(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
            Mods = new VehicleModCollection();
        }

        public override Vector3 Position
        {
            get => base.Position;
            set
            {
                base.Position = value;
                if (seats != null)
                    foreach (Ped p in seats.Values) if (p.CurrentVehicle == this) p.Carry(value);
                if (Hooked != null) Hooked.Position = value + hookOffset;
            }
        }

        /// <summary>The vehicle that hangs from this cargobob's hook or magnet, moving with it.</summary>
        internal Vehicle Hooked { get; private set; }
        Vector3 hookOffset;

        internal void Hook(Vehicle vehicle)
        {
            Hooked = vehicle;
            if (vehicle != null) hookOffset = vehicle.Position - Position;
        }

        public VehicleModCollection Mods { get; }
        public VehicleLockStatus LockStatus { get; set; }
        public bool IsRadioEnabled { get; set; } = true;
        public bool IsConsideredDestroyed => IsDead;
        public Ped Driver => GetPedOnSeat(VehicleSeat.Driver);

        public Ped GetPedOnSeat(VehicleSeat seat) => seats.TryGetValue(seat, out Ped p) && p.CurrentVehicle == this ? p : null;

        public float ForwardSpeed { get; set; }
        /// <summary>
        /// Fixed at 0 here, while SHVDN reads the vehicle's acceleration from the game.
        /// </summary>
        public float Acceleration => 0f;
        /// <summary>
        /// Stops the vehicle at once and ignores the distance and duration, where the game slows it
        /// over them.
        /// </summary>
        public void BringToHalt(float distance = 1f, int duration = 1, bool unknown = false) => ForwardSpeed = 0f;
        public void StopBringingToHalt() { }
        /// <summary>
        /// Does nothing here, where the game lowers a hook or magnet.
        /// </summary>
        public void DropCargobobHook(CargobobHook hook) { }
        public void RetractCargobobHook() => Hook(null);

        /// <summary>The magnet, 7 m under the cargobob, grabs the nearest other vehicle within 5 m of it.</summary>
        public void CargoBobMagnetGrabVehicle()
        {
            Vector3 magnet = Position - new Vector3(0f, 0f, 7f);
            Hook(World.entities.OfType<Vehicle>().Where(v => v != this && v.Position.DistanceTo(magnet) < 5f).OrderBy(v => v.Position.DistanceTo(magnet)).FirstOrDefault());
        }

        public void CargoBobMagnetReleaseVehicle() => Hook(null);

        /// <summary>A deleted vehicle leaves whoever sits in it standing where they were.</summary>
        public override void Delete()
        {
            foreach (Ped p in seats.Values) if (p.CurrentVehicle == this) p.CurrentVehicle = null;
            base.Delete();
        }

        public void Repair() => Health = MaxHealth;
        /// <summary>
        /// Only sets health to 0: no blast and no harm to anything near, unlike the game.
        /// </summary>
        public void Explode() => Health = 0;
    }

    public sealed class VehicleModCollection
    {
        public VehicleColor PrimaryColor { get; set; }
        public VehicleColor SecondaryColor { get; set; }
        public string LicensePlate { get; set; } = "";
        public void InstallModKit() { }
    }

    public sealed class Player
    {
        internal Player(Ped character) { Character = character; }
        public int Handle => 0;
        public Ped Character { get; internal set; }
        public string Name { get; set; } = "Player";
        int wantedLevel, farSince = -1;
        Vector3 raisedAt;

        /// <summary>Raised, it marks where; it falls to 0 once the player has stayed more than 300 m from there for 10 s (World.Step).</summary>
        public int WantedLevel
        {
            get => wantedLevel;
            set
            {
                if (value > wantedLevel) { raisedAt = Character.Position; farSince = -1; }
                wantedLevel = value;
            }
        }

        /// <summary>SET_MAX_WANTED_LEVEL's cap on what the cops raise.</summary>
        internal int MaxWantedLevel = 5;

        /// <summary>A cop who fights the player and sees them reports them; away long enough, they give up.</summary>
        internal void Police()
        {
            if (wantedLevel < 1 && MaxWantedLevel >= 1 && World.entities.OfType<Ped>().Any(p => p.IsCop && p.IsAlive && p.Fights == Character && Combat.Sees(p, Character))) WantedLevel = 1;
            if (wantedLevel == 0 || Character.Position.DistanceTo(raisedAt) <= 300f) farSince = -1;
            else if (farSince < 0) farSince = Runtime.GameTime;
            else if (Runtime.GameTime - farSince >= 10000) wantedLevel = 0;
        }
        public int Money { get; set; }
        public bool CanControlCharacter { get; set; } = true;
        public bool IsDead => Character.IsDead;
        public bool IsAlive => Character.IsAlive;
    }

    public sealed class Blip : PoolObject
    {
        internal Blip(Vector3 position, Entity entity) : base(World.NewHandle())
        {
            this.position = position;
            Entity = entity;
        }

        Vector3 position;
        public Entity Entity { get; }
        public Vector3 Position { get => Entity?.Position ?? position; set => position = value; }
        public BlipSprite Sprite { get; set; } = BlipSprite.Standard;
        public BlipColor Color { get; set; }
        public string Name { get; set; }
        public float Scale { get; set; } = 1f;
        public int Alpha { get; set; } = 255;
        public bool IsShortRange { get; set; }
        public bool ShowRoute { get; set; }
        public bool IsFlashing { get; set; }
        public int FlashTimeLeft { get; set; }

        public override bool Exists() => World.blips.Contains(this);

        public override void Delete()
        {
            if (World.blips.Remove(this)) Runtime.Show("blip deleted", Describe());
        }

        internal string Describe() => $"#{Handle} {Name ?? Sprite.ToString()} at {Position}";
    }

    public sealed class Camera : PoolObject
    {
        internal Camera(Vector3 position, Vector3 rotation, float fov) : base(World.NewHandle())
        {
            Position = position;
            Rotation = rotation;
            FieldOfView = fov;
        }

        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public float NearDepthOfField { get; set; }
        public float FarDepthOfField { get; set; }
        public float DepthOfFieldStrength { get; set; }
        public float FieldOfView { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// These camera calls do nothing here, where the game aims, shakes, frees or blends the
        /// camera.
        /// </summary>
        public void PointAt(Vector3 target, Vector3 offset = default) { }
        public void PointAt(Entity target, Vector3 offset = default) { }
        public void Shake(CameraShake shakeType, float amplitude) { }
        public void AttachTo(Entity entity, Vector3 offset) => Position = entity.Position + offset;
        public void Detach() { }
        public void InterpTo(Camera to, int duration, int easePosition, int easeRotation) { }
        public override bool Exists() => World.cameras.Contains(this);
        public override void Delete() => World.cameras.Remove(this);
    }

    public struct RelationshipGroup
    {
        internal RelationshipGroup(int hash) { Hash = hash; }
        public int Hash { get; }
        /// <summary>
        /// Empty here, so no relationship is kept, unlike the game.
        /// </summary>
        public void SetRelationshipBetweenGroups(RelationshipGroup target, Relationship relationship, bool bidirectionally = false) { }
        public static implicit operator RelationshipGroup(int hash) => new RelationshipGroup(hash);
        public static implicit operator RelationshipGroup(string name) => new RelationshipGroup(Game.GenerateHash(name));
    }

    public struct Model
    {
        public Model(int hash) { Hash = hash; }
        public Model(string name) : this(Game.GenerateHash(name)) { }
        public Model(PedHash hash) : this(unchecked((int)hash)) { }
        public Model(VehicleHash hash) : this(unchecked((int)hash)) { }

        public int Hash { get; }
        public bool IsValid => Hash != 0;
        /// <summary>
        /// Any nonzero hash counts as in the image, and loading and requests succeed at once here,
        /// where the game checks and streams the model.
        /// </summary>
        public bool IsInCdImage => Hash != 0;
        public bool IsLoaded => true;

        public void Request() { }
        public bool Request(int timeout) => true;
        public void MarkAsNoLongerNeeded() { }

        public static implicit operator Model(int hash) => new Model(hash);
        public static implicit operator Model(string name) => new Model(name);
        public static implicit operator Model(PedHash hash) => new Model(hash);
        public static implicit operator Model(VehicleHash hash) => new Model(hash);
        public static explicit operator PedHash(Model model) => (PedHash)model.Hash;
        public static explicit operator VehicleHash(Model model) => (VehicleHash)model.Hash;
        public static bool operator ==(Model a, Model b) => a.Hash == b.Hash;
        public static bool operator !=(Model a, Model b) => a.Hash != b.Hash;
        public override bool Equals(object obj) => obj is Model m && m.Hash == Hash;
        public override int GetHashCode() => Hash;
        public override string ToString() => "0x" + Hash.ToString("X8");
    }
}
