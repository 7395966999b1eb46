// Stand-in of the game's script API (ScriptHookVDotNet v3): the enums that this project names.
// Control carries the game's control numbers, since natives take them as plain numbers.
namespace GTA
{
    /// <summary>
    /// Only the members this project names appear in these enums, while SHVDN's enums list many
    /// more.
    /// </summary>
    public enum Control
    {
        LookLeftOnly = 5, LookRightOnly = 6, WeaponWheelLeftRight = 13, MultiplayerInfo = 20, Enter = 23, Attack = 24,
        MoveUpOnly = 32, MoveDownOnly = 33, MoveLeftOnly = 34, MoveRightOnly = 35, Context = 51, ContextSecondary = 52,
        VehicleExit = 75, MeleeAttackHeavy = 141, PhoneUp = 172, PhoneDown = 173, PhoneLeft = 174, PhoneRight = 175,
        PhoneSelect = 176, PhoneCancel = 177, PhoneScrollForward = 180, PhoneScrollBackward = 181, FrontendDown = 187,
        FrontendUp = 188, FrontendLeft = 189, FrontendRight = 190, FrontendRright = 194, FrontendPause = 199,
        FrontendPauseAlternate = 200, FrontendAccept = 201, FrontendCancel = 202, FrontendDelete = 214, FrontendSelect = 217,
        MoveRight = 267, MoveDown = 269,
    }

    public enum InputMethod { MouseAndKeyboard, GamePad }
    public enum BlipSprite { Standard = 1, Enemy = 270, Lester = 77, Safehouse = 40, Garage = 50, Helicopter = 43, ArmoredTruck = 67, Capture = 309, Laptop = 521, Casino = 679, MpAmmoPistol = 496, PersonalVehicleCar = 225 }
    public enum BlipColor { White = 0, Red = 1, Green = 2, Blue = 3, Yellow = 5 }
    public enum Relationship { Companion = 1, Like = 2, Neutral = 3, Dislike = 4, Hate = 5 }
    public enum VehicleColor { MetallicBlack = 0, MetallicRed = 27, MetallicCandyRed = 35, MetallicOrange = 38, MetallicBlue = 64 }
    public enum VehicleSeat { Any = -2, Driver = -1, Passenger = 0, LeftRear = 1, RightRear = 2 }
    public enum VehicleLockStatus { None = 0, Unlocked = 1, Locked = 2 }
    public enum ExplosionType { ShipDestroy = 33 }
    public enum AnimationFlags { None = 0, Loop = 1 }
    public enum CameraShake { Hand = 0, Jolt = 6 }
    public enum Weather { ExtraSunny = 0 }
    public enum MarkerType { VerticalCylinder = 1 }
    public enum LeaveVehicleFlags { None = 0 }
    public enum EnterVehicleFlags { None = 0 }
    public enum DrivingStyle { Normal = 786603 }
    public enum FiringPattern { Default = -1 }
    public enum VehicleMissionType { None = 0, Attack = 6, GoTo = 4, Flee = 8, Land = 19 }
    public enum VehicleDrivingFlags { None = 0 }
    public enum HeliMissionFlags { None = 0 }
    public enum CargobobHook { Hook = 0, Magnet = 1 }
    public enum AudioFlags { DisableFlightMusic, LoadMPData, WantedMusicDisabled }
    public enum Bone { SkelRoot = 0, SkelHead = 31086, SkelRightHand = 57005, SkelLeftHand = 18905, PHRightHand = 28422, PHLeftHand = 60309, PH_L_Hand = 60309, SKEL_R_Finger20 = 58868 }
}
