/*
 * Computes and plays a knockback for a monster killed by a local entity. InitDyingData reads the
 * monster entry, the killing skill and global tuning entries, then derives a start speed, a
 * deceleration and a landing point clipped against navigation obstacles, and sets hitingBack.
 * RnnHitAway is then called each frame to push the monster along the stored direction, slowing it
 * until it reaches the landing point. Both methods share the speed, direction, start, target and
 * squared-distance fields, so InitDyingData must run first. If it returns early, hitingBack keeps
 * its previous value; if it throws, hitingBack becomes false and RnnHitAway does nothing.
 */
using System;
using Common;
using UnityEngine;
using PelroTo;


namespace PelnoTra
{
    public class Beatbacker
    {
        public float hitaway_speed = 0;     //击飞的移动速度
        public float hitaway_maxDisSqr = 0; //击飞最大距离
        public UnityEngine.Vector3 hitaway_dir;     //方向
        public UnityEngine.Vector3 hitaway_startPos;   //起点
        public UnityEngine.Vector3 hitaway_tagPos;     //终点
        public bool hitingBack = false;             //是否可以击飞
        /// <summary>
        /// Used as the deceleration when the "hitaway_spdown" global entry is missing.
        /// </summary>
        public float hitaway_spdown = 1000;         //每秒减速度
		
        public Beatbacker()
        {
        }

        //初始化死亡击退的怪
        public void InitDyingData(Scene scene, ulong killerCode, int myID, int killerSkillID, UnityEngine.Vector2 myPos2d, UnityEngine.Vector3 myPos3d)
        {
            //计算击飞速度
            try
            {
                Scene bw = scene;
                Entity killer = bw.Find<Entity>(killerCode);
                // A null killer also returns here, so the later killer null check inside the
                // method cannot fail.
                if (killer == null || !killer.IsLocal())
                    return;


                Database.Monster monsterdb = Database.Monster.Get(myID);  //获得怪物数据
                // A nonzero Hitaway blocks knockback, so only monsters whose entry holds 0 are
                // knocked back.
                if (monsterdb == null || monsterdb.Hitaway != 0)           //不能被击飞
                    return;


                Database.Skill skilldb = Database.Skill.Get(killerSkillID); //获得加害技能数据
                if (skilldb == null || skilldb.hit_away == 0)              //技能击飞为0则不击飞
                    return;


                if (killer != null)
                {
                    hitaway_speed = skilldb.hit_away;
                    //怪物被击飞初速度
                    Database.GlobalSetup setup = Database.GlobalSetup.Get("hitaway_speed");
                    if (setup != null && setup.setpara != null)
                    {
                        // The skill value is scaled by the integer first parameter of the setup
                        // entry; for example, hit_away 5 with a parameter of 20 gives a speed of
                        // 100.
                        hitaway_speed = hitaway_speed * setup.setpara.Get<int>(0);
                    }

                    //怪物被击飞初速度浮动值。范围为1+-Y
                    setup = Database.GlobalSetup.Get("hitaway_var");
                    if (setup != null && setup.setpara != null)
                    {
                        float hitaway_var = setup.setpara.Get<float>(0);
                        // Randomizes the speed between |1-v| and |1+v| times itself; with v = 0.2
                        // and speed 100, the result lies in 80..120.
                        hitaway_speed = UnityEngine.Random.Range(Mathf.Abs(1 - hitaway_var) * hitaway_speed, Mathf.Abs(1 + hitaway_var) * hitaway_speed);
                    }

                    //怪物每单位时间减速度
                    setup = Database.GlobalSetup.Get("hitaway_spdown");
                    if (setup != null && setup.setpara != null)
                    {
                        this.hitaway_spdown = setup.setpara.Get<int>(0);
                    }

                    //攻击发起点指向击飞对象方向方向
                    UnityEngine.Vector2 shaijibannormal = (myPos2d - killer.position2d).normalized;
                    //计算击飞到的点
                    float hitawayDistances = this.hitaway_speed * (this.hitaway_speed / this.hitaway_spdown); //击飞减速到0的距离=（初速度/减速度）*初速度
                    // With speed 100 and deceleration 1000, the distance is 100 * 0.1 = 10 units
                    // along the direction from the killer to the monster; if both stand on the
                    // same point, the normalized direction is zero and the target equals the
                    // start.
                    UnityEngine.Vector3 newPos2d = myPos2d + shaijibannormal * hitawayDistances;
                    //单位使用障碍物射线判断击飞的位置是不是合法的
                    Navigator nav = scene.navigator;
                    if (nav != null)
                    {
                        Vector2 cross_point;
                        // When the path hits an obstacle, the target is pulled back 0.01 along the
                        // direction so that it stays on the near side of the hit point.
                        if (nav.Raycast2d(myPos2d, newPos2d, out cross_point))
                            newPos2d = cross_point - shaijibannormal * 0.01f;
                    }
                    this.hitaway_startPos = myPos3d;
                    // The 2D target is lifted onto the terrain height, so the movement follows the
                    // ground between start and end.
                    this.hitaway_tagPos = BaseScene.GetTerrainPosition(newPos2d.x, newPos2d.y);
                    this.hitaway_dir = this.hitaway_tagPos - this.hitaway_startPos;
                    // The squared length is kept before normalizing, so RnnHitAway can compare
                    // squared distances without a square root.
                    this.hitaway_maxDisSqr = this.hitaway_dir.sqrMagnitude;
                    this.hitaway_dir = this.hitaway_dir.normalized;
                    this.hitingBack = true;
                }
            }
            catch (System.Exception)
            {
                // Any failure during setup disables the knockback for this monster.
                this.hitingBack = false;
            }
        }

        /// <summary>
        /// Advances the knockback by one frame. It reads me.position but writes
        /// me.transform.position.
        /// </summary>
        public void RnnHitAway(float deltaTime, PelnoTra.Monster me)
        {
            if (this.hitingBack && me != null)
            {
                Vector3 newPos = me.position + hitaway_speed * hitaway_dir * deltaTime;

                // Once the travelled squared distance from the start reaches the full squared
                // distance, the monster is snapped to the target instead of overshooting it.
                if ((newPos - this.hitaway_startPos).sqrMagnitude >= this.hitaway_maxDisSqr)
                {
                    newPos = this.hitaway_tagPos;
                    me.transform.position = newPos;
                }
                else
                {
                    me.transform.position = newPos;
                }
                // Linear slowdown clamped at zero; at speed 100 with a deceleration of 1000, the
                // speed reaches zero after 0.1 s.
                hitaway_speed -= hitaway_spdown * deltaTime;
                if (hitaway_speed < 0)
                    hitaway_speed = 0;
            }
        }
    }
}
