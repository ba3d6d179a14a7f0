/*
 * Static helpers that deliver combat effects to a target through Unity SendMessage, passing the
 * arguments as one object[]. The receiving method must unpack them in the same order. 输出_音效 plays
 * a clip on a temporary tagged object and caps concurrent copies of the same clip.
 */
using UnityEngine;

//输出类

//标签：“公式”，“输出”
//参数：输出数据,输出目标。函数中其余参数从数据类中抓取。
public class 输出
{
    //伤害响应
    public static void 输出_伤害(GameObject 目标 , GameObject 攻击者 , float 攻击力,float 破甲攻击力,攻击类型_物理类型 攻击物理类型, 攻击类型_武器类型 攻击武器类型)
    {
        object[] 数值 = { 攻击力, 破甲攻击力, 攻击物理类型,攻击武器类型 };
        // The receiver gets the array in this order: 攻击力, 破甲攻击力, 攻击物理类型, 攻击武器类型.
        目标.SendMessage("伤害响应", 数值);
    }
    //恢复响应
    public static void 输出_治疗(GameObject 目标 , GameObject 攻击者, float 治疗量)
    {
        object[] 数值 = { 治疗量 };
        目标.SendMessage("治疗响应", 数值);
    }
    //回退响应
    public static void 输出_击退 ( GameObject 目标 ,Vector2 方向,float 力度 )
    {
        object[] 数值 = { 方向 , 力度 };
        目标.SendMessage("击退响应", 数值);
    }
    public static void 输出_打击 ( GameObject 目标, Vector2 方向, float 力度)
    {
        object[] 数值 = { 方向 , 力度 };
        目标.SendMessage("打击响应", 数值);
    }
    //状态响应
    public static void 输出_状态 ( GameObject 目标,string 状态,float 时间)
    {
        object[] 数值 = { 状态,时间 };
        目标.SendMessage("状态响应", 数值);
    }
    //音效响应
    //发出音效
    public static void 输出_音效(AudioClip 声音)
    {
        if (声音 != null)
        {
            // Collected before the new object exists, so the count below covers only sounds
            // already playing.
            GameObject[] 音效物体组 = GameObject.FindGameObjectsWithTag("音效");
             GameObject 音效物体  = new GameObject();

            音效物体.tag = "音效";
            AudioSource 音频属性 = 音效物体.AddComponent<AudioSource>();
            音频属性.volume = 0.5f;
            音频属性.clip = 声音;
            音频属性.Play();

            int 数量=0;
            for (int i = 0; i < 音效物体组.Length; i++)
            {
                if (音效物体组[i].GetComponent<AudioSource>().clip == 声音)
                {
                    数量 += 1;
                    if (数量 >= 8)
                    {
                        break;
                    }
                }
            }
            // If 8 copies of this clip already exist, the new object is destroyed at once.
            // Otherwise it lives for the clip's length.
            if (数量 >= 8)
            {
                Object.Destroy(音效物体);
                return;
            }

            Object.Destroy(音效物体, 音频属性.clip.length);
        }
    }
}
