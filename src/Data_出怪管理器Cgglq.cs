/*
 * Runs a timed wave spawner: a countdown, scaled by the battle manager's game speed, starts each
 * wave. During a wave the spawner releases units in rounds every 0.25 scaled seconds until the
 * per-wave counts for every assigned prefab reach zero. It then waits that wave's delay before the
 * next one. The wait is cut short once no unit in camp 2 is alive. 波数, 出兵状态, 时间 and 出兵时间 form the
 * shared state that Update, 出兵 and the two checks read in turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_出怪管理器Cgglq : MonoBehaviour
{
    public GameObject 敌人1, 敌人2, 敌人3, 敌人4, 敌人5, 敌人6, 敌人7, 敌人8, 敌人9, 敌人10, 敌人11, 敌人12, 敌人13, 敌人14;
    /// <summary>
    /// Must hold at least one point, because every spawn indexes it with Random.Range(0, Count).
    /// </summary>
    public List<Transform> 出怪点 = new List<Transform>();
    public Transform 目标点;
    public int 最大波数;
    /// <summary>
    /// Each 数量 list is indexed by wave minus one and holds the units of that type still to spawn.
    /// 出兵 decrements these entries, so the assigned lists are used up at runtime. Every list whose
    /// prefab is set needs at least 最大波数 entries.
    /// </summary>
    public List<int> 数量1 = new List<int>();
    public List<int> 数量2 = new List<int>();
    public List<int> 数量3 = new List<int>();
    public List<int> 数量4 = new List<int>();
    public List<int> 数量5 = new List<int>();
    public List<int> 数量6 = new List<int>();
    public List<int> 数量7 = new List<int>();
    public List<int> 数量8 = new List<int>();
    public List<int> 数量9 = new List<int>();
    public List<int> 数量10 = new List<int>();
    public List<int> 数量11 = new List<int>();
    public List<int> 数量12 = new List<int>();
    public List<int> 数量13 = new List<int>();
    public List<int> 数量14 = new List<int>();
    /// <summary>
    /// Entry k-1 is the countdown that starts once wave k has finished spawning. The last entry
    /// only delays the point at which the spawner goes idle.
    /// </summary>
    public List<float> 每波时间 = new List<float>();
    public float 初始出兵时间 = 40;
    /// <summary>
    /// Starts at 0, so the first round of wave 1 spawns at once. It is not reset between waves: it
    /// stays at 0.25 after a wave's last round, so later waves begin spawning about 0.25 scaled
    /// seconds after they start.
    /// </summary>
    private float 出兵时间;
    /// <summary>
    /// The 40 is replaced by 初始出兵时间 in Start.
    /// </summary>
    private float 时间 = 40;
    /// <summary>
    /// 0 until the first wave starts, then the 1-based number of the current wave.
    /// </summary>
    private int 波数;
    /// <summary>
    /// True while the current wave is spawning; the wave countdown is paused meanwhile.
    /// </summary>
    private bool 出兵状态 = false;
    private float 检测时间 = 0;

    void Start()
    {
        时间 = 初始出兵时间;
    }

    void Update()
    {
        // Waves 1..最大波数 all spawn. With 最大波数 = 2, the countdown after wave 2 raises 波数 to 3, and
        // every later frame then skips this block.
        if (波数 <= 最大波数)
        {
            //计时判定
            if (出兵状态 == false)
            {
                // Scaled by game speed, so a speed of 0 freezes the countdown.
                时间 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                // A wave only ends once nothing is left to spawn, so in practice this jumps to the
                // next wave as soon as no camp-2 unit has positive 生命值. The 波数 > 0 test keeps the
                // checks from indexing entry -1 before wave 1.
                if (波数 > 0 && 出兵状态判定() == false && 敌人存活判定() == false)
                {
                    //提前结束计时
                    时间 = 0;
                }
            }
            //出兵判定
            if (时间 <= 0)
            {
                if (出兵状态 == false)
                {
                    // The wave number advances on this frame, but spawning starts next frame
                    // through the else branch.
                    波数 += 1;
                    出兵状态 = true;
                }
                else
                {
                    if (出兵状态判定())
                    {
                        //出兵
                        if (出兵时间 <= 0)
                        {
                            // Example: a wave with 数量1 = 3 and 数量2 = 1 spawns one of each type in
                            // its first round. It spawns one type-1 unit in each of the next two
                            // rounds, 0.25 scaled seconds apart. On the following frame the check
                            // fails and the wave ends.
                            出兵();
                            出兵时间 = 0.25f;
                        }
                        else
                        {
                            出兵时间 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                        }
                    }
                    else
                    {
                        出兵状态 = false;
                        // Sets the wait before the next wave from this wave's entry; see 每波时间.
                        时间 = 每波时间[波数 - 1];
                    }

                }
            }
        }
    }

    /// <summary>
    /// Each call spawns at most one unit of each of the 14 types, so a round can create up to 14
    /// units. Each unit appears at a random spawn point, offset by up to 1 unit on x and y.
    /// </summary>
    private void 出兵()
    {
        //敌人1
        if (敌人1 != null && 数量1[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人1, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            // The prefab must carry Data_单位主属性Dw; the new unit is put in standby at the target
            // point's position.
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量1[波数 - 1] -= 1;
        }
        if (敌人2 != null && 数量2[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人2, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量2[波数 - 1] -= 1;
        }
        if (敌人3 != null && 数量3[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人3, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量3[波数 - 1] -= 1;
        }
        if (敌人4 != null && 数量4[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人4, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量4[波数 - 1] -= 1;
        }
        if (敌人5 != null && 数量5[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人5, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量5[波数 - 1] -= 1;
        }
        if (敌人6 != null && 数量6[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人6, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量6[波数 - 1] -= 1;
        }
        if (敌人7 != null && 数量7[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人7, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量7[波数 - 1] -= 1;
        }
        if (敌人8 != null && 数量8[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人8, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量8[波数 - 1] -= 1;
        }
        if (敌人9 != null && 数量9[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人9, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量9[波数 - 1] -= 1;
        }
        if (敌人10 != null && 数量10[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人10, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量10[波数 - 1] -= 1;
        }
        if (敌人11 != null && 数量11[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人11, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量11[波数 - 1] -= 1;
        }
        if (敌人12 != null && 数量12[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人12, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量12[波数 - 1] -= 1;
        }
        if (敌人13 != null && 数量13[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人13, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量13[波数 - 1] -= 1;
        }
        if (敌人14 != null && 数量14[波数 - 1] > 0)
        {
            Transform A = 出怪点[Random.Range(0, 出怪点.Count)];
            GameObject A1 = Instantiate(敌人14, new Vector2(A.position.x + Random.Range(-1.0f, 1.0f), A.position.y + Random.Range(-1.0f, 1.0f)), Quaternion.identity);
            A1.GetComponent<Data_单位主属性Dw>().单位行动模式 = 单位属性_行动模式.待命;
            A1.GetComponent<Data_单位主属性Dw>().待命点 = 目标点.position;
            数量14[波数 - 1] -= 1;
        }
    }

    /// <summary>
    /// True if any of the 14 types with an assigned prefab still has units left to spawn in the
    /// current wave. Lists of types without a prefab are not read.
    /// </summary>
    private bool 出兵状态判定()
    {
        if (敌人1 != null && 数量1[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人2 != null && 数量2[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人3 != null && 数量3[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人4 != null && 数量4[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人5 != null && 数量5[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人6 != null && 数量6[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人7 != null && 数量7[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人8 != null && 数量8[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人9 != null && 数量9[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人10 != null && 数量10[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人11 != null && 数量11[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人12 != null && 数量12[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人13 != null && 数量13[波数 - 1] > 0)
        {
            return true;
        }
        if (敌人14 != null && 数量14[波数 - 1] > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scans every unit in the battle manager's list and returns true at the first one in camp 2
    /// with 生命值 above 0. Every entry must have a Data_单位主属性Dw component.
    /// </summary>
    private bool 敌人存活判定()
    {
        List<GameObject> 敌人 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < 敌人.Count; i++)
        {
            Data_单位主属性Dw 数据 = 敌人[i].GetComponent<Data_单位主属性Dw>();
            if (数据.阵营 == 2 && 数据.生命值 > 0)
            {
                return true;
            }
        }
        return false;
    }
}
