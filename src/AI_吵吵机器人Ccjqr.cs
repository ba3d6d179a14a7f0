/*
 * Drives a shielded unit that walks in its 前进方向 and plays a melee sound on a timer, without
 * spawning attacks or dealing damage here. Each physics step it first corrects health, then syncs
 * the DragonBones armature to Data.当前动画, and only while alive moves and ticks the attack timer.
 * The first loss of health while 护盾 is set refills health and destroys 护盾单位, so that hit is
 * absorbed. At zero health the collider is switched off and "death" plays; the armature's DEATH
 * frame event then destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using System;

public class AI_吵吵机器人Ccjqr : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    [Header("按顺序引用")]
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    public GameObject 护盾单位;
    public bool 护盾 = true;

    [System.NonSerialized] public string 播放动画;
    [System.NonSerialized] public Vector2 移动方向;
    [System.NonSerialized] public Vector2 攻击方向;
    public float 移动速度;
    public float 攻击间隔_上限;
    [System.NonSerialized] public float 攻击间隔;

    private void Start()
    {
        // Joins the battle manager's shared unit list that other units scan for targets; OnDestroy
        // removes it so a destroyed unit leaves the list.
        Find.Get战斗管理器().Obj单位集.Add(gameObject);
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    void Update()
    {
    }

    private void FixedUpdate()
    {
        // Health runs first so a unit that just died has "death" queued before 动画 runs, and the
        // alive check below then skips movement and attack.
        检测生命值();
        动画();

        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }

    private void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int num = 0;
            switch (播放动画)
            {
                case ("hit"):
                    // Random.Range with ints excludes the upper bound, so "hit" fades into hit0 or
                    // hit1; every other state uses suffix 0, such as walk0.
                    num = UnityEngine.Random.Range(0, 2); break;
            }
            Data.Arm.animation.FadeIn(播放动画 + num.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
            // The 0.85 to 1.15 jitter is re-rolled on every physics step, so playback speed
            // wobbles around the scaled rate.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    private void 检测生命值()
    {
        // Example: with 生命值_上限 100, a hit to 70 while 护盾 is true resets health to 100 and destroys
        // the shield; later hits count normally.
        if ((Data.生命值 < Data.生命值_上限) && 护盾 == true)
        {
            护盾 = false;
            Data.生命值 = Data.生命值_上限;
            Destroy(护盾单位);
        }
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // Checking 当前动画 means the collider is disabled and "death" set only once.
        if ((Data.生命值 <= 0) && (Data.当前动画 != "death"))
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Mass and drag are refreshed each step from Data.质量, with drag at half the mass, e.g. 质量
        // 4 gives drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        if (Data.单位行动模式 == 单位属性_行动模式.前进)
        {
            if (Data.当前目标 == null)
            {
                if (Data.当前动画 != "attack")
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "walk";
                }
            }
        }

        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1;
                }
            }

            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1;
                }
            }

            if (Data.当前动画 == "walk")
            {
                // The force is scaled by mass and drag. Example: 移动速度 1, speeds 1, mass 4, drag 2
                // and deltaTime 0.02 give a force of 0.16 along 移动方向.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
        }
    }

    private void 攻击()
    {
        if (攻击间隔 < 攻击间隔_上限)
        {
            // The timer grows by scaled time only while below the limit, then resets to 0 once it
            // reaches it.
            攻击间隔 = 攻击间隔 + Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }

        if (攻击间隔 >= 攻击间隔_上限)
        {
            攻击间隔 = 0;
            // Random.Range(0, Count) picks index 0 to Count-1, so 音效_近战 must hold at least one
            // clip.
            输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
        }
    }

    void 伤害响应(params object[] A)
    {
    }
    void 打击响应(float A)
    {
    }

    void 动画事件响应(string type, EventObject obj)
    {
        switch (obj.name)
        {
            // HIT_END returns the unit to "stand" after a hit; DEATH destroys it once the death
            // animation reaches that frame.
            case ("HIT_END"): Data.当前动画 = "stand"; break;
            case ("DEATH"): Destroy(this.gameObject); break;
        }
    }
}
