/*
 * Holds plain data records shared across the game: player-prefs key strings, map, motorbike, prop,
 * message, activity and network-player records. It also has two ranking types whose CompareTo sets
 * the order used when sorting players. Both ranking types base equality and hash codes on UserID
 * alone, so lists and dictionaries treat records with the same UserID as the same player.
 * LicenseCheck downloads an XML document from a configured URL at startup and calls
 * Application.Quit when the last child element's load attribute is not "true". Download and parse
 * failures are only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

/// <summary>
///一些应用到全局的变量 
/// </summary>
public class GlobalVariables
{
    /// <summary>
    /// 当前选择的摩托车键值
    /// </summary>
    public static string MotoSelectedID = "MotoSelectedIDAA";
    /// <summary>
    /// 玩家前进标记
    /// </summary>
    public static string PlayerMarkKey = "ADEDGFElkklmdBB";

    /// <summary>
    /// 用于确定是否第一次模拟充值
    /// </summary>
    public static string FirstChargeKey = "ADEG011REGHRDFE";

    /// <summary>
    ///  用于开启或关闭音效的Key
    /// </summary>
    public static string SoundEffectKey = "SoundEffectKey";
    /// <summary>
    ///  用于开启或关闭背景音乐的Key
    /// </summary>
    public static string BGMKey = "BGMKey";

    /// <summary>
    ///  用于开启或关闭阴影效果的Key
    /// </summary>
    public static string ShavesKey = "ShavesKey";

    /// <summary>
    ///  用于第一视角或第三视角的Key
    /// </summary>
    public static string ViewKey = "ViewKey";

    /// <summary>
    ///  用于控制方式的Key
    /// </summary>
    public static string ControlKey = "ControlKeyA";
    /// <summary>
    ///  用于画质设置的Key
    /// </summary>
    public static string QualitySetKey = "QualitySetKey";
    
}

/// <summary>
/// Every field is public with no initializer, so TrainMark stays null until something assigns it.
/// </summary>
public class Map
{
    /// <summary>
    /// 地图ID
    /// </summary>
    public int MapID;

    /// <summary>
    /// 地图名称
    /// </summary>
    public string MapName;

    /// <summary>
    /// 地图的键值 读取本地文件夹时的名字
    /// </summary>
    public string MapKey;

    /// <summary>
    /// 加载提示文字
    /// </summary>
    public string Mission;

    /// <summary>
    /// 地图模型Prefab的名字
    /// </summary>
    public string PrefabName;

    /// <summary>
    /// 天空盒
    /// </summary>
    public string SkyBoxName;
    /// <summary>
    /// 地图Prefab的清晰度选择
    /// </summary>
    public int PrefabID;
    /// <summary>
    /// 地图类型
    /// </summary>
    public int MapType;

    /// <summary>
    /// 空地图以前的前进距离
    /// </summary>
    public int Disance;

    /// <summary>
    /// 回合所得金币数
    /// </summary>
    public int Gold;

    /// <summary>
    /// 回合所得银币数
    /// </summary>
    public int Silver;

    /// <summary>
    /// 回合所得铜币数
    /// </summary>
    public int Copper;

    /// <summary>
    /// 每个训练地图开启的摩托车编号
    /// </summary>
    public int[] TrainMark;

    /// <summary>
    /// 圈数
    /// </summary>
    public int CircleCount;
}
public class RankInfo
{
    public string UserName;
    public string UserNickName;
    public string UserMark;
    public int UserRankPos;
}
/// <summary>
/// NetPlayer.UserProps holds these as a list; each pairs a prop's ID with a count.
/// </summary>
public class MotoProp
{
    public int PropID;
    public int PropCount;
}

/// <summary>
/// 摩托车的基础数据
/// </summary>
public class Moto
{
    /// <summary>
    /// 摩托车名称
    /// </summary>
    public string MotoName;

    /// <summary>
    /// 页面上显示的图片文件名
    /// </summary>
    public string MotoPrefabName;

    /// <summary>
    /// 摩托车的键值，与图片名字相对应
    /// </summary>
    public string MotoKey;

	/// <summary>
	/// 摩托车的加速能力
	/// </summary>
	public float Acceleration;

	/// <summary>
	/// 摩托车的最大速度
	/// </summary>
	public float MaxSpeed;

	/// <summary>
	/// 摩托车的可操纵性
	/// </summary>
	public float Manipulation;

	/// <summary>
	/// 摩托车的训练模式标记
	/// </summary>
	public int TrainingMark;


}

/// <summary>
/// Ai摩托车的数据结构
/// </summary>
public class AIMoto
{
    public string MotoName;

    public float Speed;
}
public class SystemMessage
{
    public bool ShowMessage;
    public string Title;
    public string MainMessage;
    public string SureText;
}
/// <summary>
/// MainMenu fills UserName and UserPassWord through MotoGameManager.NetPlayerInfo after login.
/// UserProps has no initializer, so it stays null until assigned.
/// </summary>
public class NetPlayer
{
    public int UserID;
    public string UserName;
    public string UserPassWord;
    public string UserNickName;
    public bool UserSex;
    public int HeadID;
    public int UserCoins;
    public int UserPoints;
    public int UserLotterytickets;
    public int VirtualUserID;
    public List<MotoProp> UserProps;
}
/// <summary>
/// HuoDong fills one of these per activity XML element, and TexUrl is resolved against the server's
/// MotoConfigs folder.
/// </summary>
public class Activitys
{
    public string Title; 
    public string Message;
    public string TexUrl;
}
public class NetPlayerRankInfo : IComparable<NetPlayerRankInfo>
{
    public string UserName = string.Empty; //注册名，本项目中是邮箱  
    public int Circle; //完成圈数 5圈  
    public int WayIndex;  //已完成路点的编号   3,4, 7（P2_Mesh_lu3,4 lu7）
    public float DotDistance; //当前路点到前进方向上下个路点的距离 如P2_Mesh_lu3 至 P2_Mesh_lu4的距离
    public float UseTime; //本圈用时  单位秒
    public int UserID;
    public string UserNickName;
    public float TotalDistance;
    /// <summary>
    /// Lower UseTime sorts first. On equal times the larger TotalDistance sorts first, and equal
    /// values in both give 0. For example, 60 s against 62 s gives -1; both at 60 s with distances
    /// 300 and 250 also gives -1 for the 300 record.
    /// </summary>
    public int CompareTo(NetPlayerRankInfo other)
    {
        if (UseTime < other.UseTime)
        {
            return -1;
        }
        else if (UseTime == other.UseTime)
        {
            if (TotalDistance > other.TotalDistance)
            {
                return -1;
            }
            else
                return TotalDistance < other.TotalDistance ? 1 : 0;
        }
        else
        {
            return 1;
        }
    }
    /// <summary>
    /// Only UserID is compared here, matching GetHashCode. Contains, Remove and dictionary lookups
    /// therefore find a player by ID regardless of the other fields.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is NetPlayerRankInfo)) return false;
        NetPlayerRankInfo Pother = obj as NetPlayerRankInfo;
        return Pother.UserID == UserID;
    }

    public override int GetHashCode()
    {
        return UserID.GetHashCode();
    }
    public override string ToString()
    {
        // Produces "UserName|UserID"; for example, name "a" with ID 7 gives "a|7".
        return UserName.ToString() + "|" + UserID.ToString();
    }
}

public class PlayerInfo : IComparable<PlayerInfo>
{
    public string UserName = string.Empty; //注册名，本项目中是邮箱  
    public int Circle; //完成圈数 5圈  
    public int WayIndex;  //已完成路点的编号   3,4, 7（P2_Mesh_lu3,4 lu7）
    public float MaxSpeed; //当前完成的最大时速 
    public float DotDistance; //当前路点到前进方向上下个路点的距离 如P2_Mesh_lu3 至 P2_Mesh_lu4的距离
    public int UserID;
    public float UseTime; //本圈用时  单位秒
    public string UserNickName;
    public int UserHeadID;
    public float TotalDistance;
    public bool IsFinish;
    public int StarNum;
    public float GameScore;

    /// <summary>
    /// Sorts by lower UseTime, then more completed Circles, then a higher WayIndex, then a smaller
    /// DotDistance. For example, with equal time and laps, WayIndex 4 against 3 returns -1, so the
    /// record at waypoint 4 comes first.
    /// </summary>
    public int CompareTo(PlayerInfo other)
    {
        if (UseTime < other.UseTime)
        {
            return -1;
        }
        else if (UseTime == other.UseTime)
        {
            if (Circle > other.Circle)
            {
                return -1;
            }
            else if (Circle == other.Circle)
            {
                if (WayIndex > other.WayIndex)
                {
                    return -1;
                }
                else if (WayIndex == other.WayIndex)
                {
                    // With equal waypoints, the record with the smaller distance to the next
                    // waypoint sorts earlier.
                    if (DotDistance > other.DotDistance)
                    {
                        return 1;
                    }
                    else if (DotDistance < other.DotDistance)
                    {
                        return -1;
                    }
                    else
                        return 0;
                }
                else
                    return 1;
            }
            else
                return 1;
        }
        else
        {
            return 1;
        }
    }
    public override bool Equals(object obj)
    {
        if (!(obj is PlayerInfo)) return false;
        PlayerInfo Pother = obj as PlayerInfo;
        // Equality uses UserID alone, in line with GetHashCode, so records for the same ID match
        // even when their race progress differs.
        return Pother.UserID == UserID;
    }

    public override int GetHashCode()
    {
        return UserID.GetHashCode();
    }
    public override string ToString()
    {
        return UserName.ToString()+"|"+UserID.ToString();
    }
}


/// <summary>
/// 用于检验游戏的授权
/// </summary>
public class LicenseCheck : MonoBehaviour
{
    public  string LoadingCheckUL;

    IEnumerator Start()
    {
        WWW www = new WWW(LoadingCheckUL);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(www.text);
                
                bool load=true;
                // load ends up as the value from the last child, each earlier value overwritten.
                // With no children it stays true and the application keeps running.
                XmlNodeList xmlNodelist= xmldoc.DocumentElement.ChildNodes;
                foreach (XmlElement xml in xmlNodelist)
                {
                    load= xml.Attributes["load"].Value.Equals("true");
                }
                Debug.Log(load);
                if (!load)
                {                
                    // Application.Quit has no effect when running inside the Unity editor.
                    Application.Quit();
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }
}
