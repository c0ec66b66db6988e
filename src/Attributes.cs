/*
 * Declares shared enums, small callback interfaces and serializable settings structs used
 * elsewhere; nothing here holds logic beyond plain fields.
 */
using System;
/// <summary>
/// The attribute lets serializers that honour it, such as Unity's, store these four fields as one
/// value.
/// </summary>
[Serializable]
public struct CameraBrainSettings
{
    public bool ignoreTimeScale;
    public Cinemachine.CinemachineBrain.BrainUpdateMethod updateCameraMethod;
    public Cinemachine.CinemachineBrain.UpdateMethod updateMethod;
    public Cinemachine.CinemachineBlendDefinition blendDefiniton;
}
public enum Chanel { One, Two,Three}
public enum Choice { First, Second, Third }
[System.Serializable]
public struct CustomInputContextIcon
{
    public string customInputContextString;
    public UnityEngine.Sprite customInputContextIcon;
}
public enum DebugType { Log, Warring,Error }
public enum Direction2D { up, down, left ,right}
public enum Direction3D { foward, backward, up, down, left, right }
public enum GameMode { SinglePlayer}
public enum GraphicMode { M2D, M3D }
public interface ICameraExtendAfterUpdate { void AfterUpdate(); }
public interface ICameraExtendBeforeUpdate { void BeforeUpdate(); }
public interface IEventAdditionalInvoke { void AdditionalInvoke(); }
/// <summary>
/// The value is passed by reference, so an implementer changes the caller's float in place instead
/// of returning one.
/// </summary>
public interface IEventMultiple { void ChangeValue(ref float value); }
public interface IOnAwake { void OnAwake(); }
/// <summary>
/// Each implementer supplies its path, its serialization format and a default instance of itself.
/// </summary>
public interface IiOFile { string filePath { get; } string PathWithExtension(); SerializationType serializationType { get; }IiOFile GetDefaut(); }
public interface InitTestUnit { void InitTest(); }

public enum MixingGroup {MusicGroup,SFXGroup,Ambience,Ui}
/// <summary>
/// Explicit values let the enum act as an axis sign: casting Negative to int gives -1, None 0,
/// Positive 1.
/// </summary>
public enum OldInputAxisRawStatus {None = 0, Negative = -1, Positive = 1}
public enum SerializationType { Xml, Binary, Json }
public enum TypeEvent { Global, Static, Trriger }
public enum UpdateMethodTypeAdwanced { Start, Awake, Update, LateUpdate, FixedUpdate, OnGUI }
public enum UpdateMethodTypeSimple { Start, Awake, Update }







public enum AxeType { Axis,Button}
public enum AudioType { Sound,Music}


/// <summary>
/// Members get implicit values from 0 upward, so inserting one shifts every later value, including
/// any stored as numbers.
/// </summary>
public enum AudioEffects
{
    FadeIn,
    FadeOn,
    EndFadeOn,
    ReverbOff,
    ReverbGeneric,
    ReverbPaddedCell,
    ReverbRoom,
    ReverbBathroom,
    ReverbLivingroom,
    ReverbStoneroom,
    ReverbAuditorium,
    ReverbConcerthall,
    ReverbCave,
    ReverbArena,
    ReverbHangar,
    ReverbCarpetedHallway,
    ReverbHallway,
    ReverbStoneCorridor,
    ReverbAlley,
    ReverbForest,
    ReverbCity,
    ReverbMountains,
    ReverbQuarry,
    ReverbPlain,
    ReverbParkingLot,
    ReverbSewerPipe,
    ReverbUnderwater,
    ReverbDrugged,
    ReverbDizzy,
    ReverbPsychotic,

    ReverbUser
}
