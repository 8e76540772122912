/*
 * Chooses the trajectory object for a missile skill from a numeric type ID. The ID is first mapped
 * to a trajectory kind. The flight time is then derived from distance and speed and passed, with
 * the two positions, to the matching curve class. CurveTwo alternates its phase between calls
 * through a static flag shared by every caller.
 */
using UnityEngine;
using EasyMath;

namespace PelnoTra
{
    //导弹类技能，类型选择
    internal class MissileCurveSelector
    {
        private enum MissileSfxType
        {
            Straightline = 0, //直线
            CurveOne = 1, //彩虹曲线
            CurveTwo = 2, //加速曲线
            CurveThree = 3, //蛇形曲线1
            CurveFour = 4, //旋涡曲线
            CurveFive = 5, //左右步法 匿名原来有
            CurveSix = 6, //xxx 匿名原来有
            ObjCurve = 7, //跳跃移动

            Count,
        }


        public MissileCurveSelector()
        {
        }

        //测试用
        static bool m_switch = true;


        //轨迹选择，目前暂时放到这里
        public static ConstCurve SelectCurve(uint curveTypeID, Vector3 startPos, Vector3 targetPos, float speed = 10.0f)
        {
            ConstCurve curve;
            
            MissileSfxType sfxType = SkillIDToMissileSfxType(curveTypeID);
            // Flight time in seconds: 20 units at speed 10 gives 2. A speed of 0 makes this
            // infinite, or NaN when the two positions coincide.
            float totalCurveTime = Vector3.Distance(startPos, targetPos) / speed;

            switch (sfxType)
            {
                case MissileSfxType.Straightline:
                    {
                        curve = new Straightline(totalCurveTime, startPos, targetPos, speed);
                    }
                    break;
                case MissileSfxType.CurveOne:
                    {
                        // A random rotation between 0 and 3.14 varies each rainbow arc.
                        curve = new UVNAxisCurve_Rainbow(totalCurveTime, startPos, targetPos, UnityEngine.Random.Range(0, 3.14f));
                    }
                    break;

                case MissileSfxType.CurveTwo:
                    {
                        if (m_switch)
                        {
                            curve = new UVNAxisCurve_Accelerate(totalCurveTime, startPos, targetPos, 0.0f);
                            m_switch = !m_switch;
                        }
                        else
                        {
                            curve = new UVNAxisCurve_Accelerate(totalCurveTime, startPos, targetPos, 3.14f);
                            m_switch = !m_switch;
                        }
                    }
                    break;
                case MissileSfxType.CurveThree:
                    {
                        curve = new UVNAxisCurve_Serpentine(totalCurveTime, startPos, targetPos);
                    }
                    break;

                case MissileSfxType.CurveFour:
                    {
                        curve = new UVNAxisCurve_Cyclone(totalCurveTime, startPos, targetPos);
                    }
                    break;

                case MissileSfxType.ObjCurve:
                	{
                		curve = new LocalAxisCurve(totalCurveTime, startPos, targetPos, 0.785f);
                	}
                	break;
                	
                // CurveFive and CurveSix land here, and this path passes a fixed speed of 10
                // rather than the caller's speed.
                default:
                {
                    curve = new Straightline(totalCurveTime, startPos, targetPos, 10.0f);
                }
                break;
            }

            return curve;
        }


        static MissileSfxType SkillIDToMissileSfxType(uint skillID)
        {
            MissileSfxType sfxType = MissileSfxType.Straightline;

            // IDs 0 to 7 cast straight to the enum; 8 (Count) or more, for example 9, falls back
            // to Straightline.
            if( skillID < (int)MissileSfxType.Count)
            {
                sfxType = (MissileSfxType)skillID;
            }

            return sfxType;
        }
    }
}
