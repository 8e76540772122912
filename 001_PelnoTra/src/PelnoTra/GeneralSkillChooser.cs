/*
 * Hands out values of 0 and 1 from a shuffle bag holding five of each, seeded from the system tick
 * count. The value getter counts draws that equal the previous draw. Once that count passes
 * MaxSameCount, it resets the count and draws up to ten more values to get one that differs.
 */
using URandom;
using Common;

namespace PelnoTra
{
    public static class GeneralSkillChooser
    {
        const int MaxSameCount = 3;
        static URandom.ShuffleBagCollection<float> _shuffleBag = null;
        static float _lastValue;
        static int _sameCount;
        static GeneralSkillChooser()
        {
            // Starting at −1 means the first draw can never count as a repeat.
            _lastValue = -1f;
            float[] values = new float[10];
            for(int i = 0; i < 10; i++)
            {
                // i & 1 alternates 0 and 1, giving five zeros and five ones.
                values[i] = i & 1;
            }
            UnityRandom rnd = new UnityRandom(Common.Utils.GetSystemTicksMS());
            _shuffleBag = rnd.ShuffleBag(values);
        }
        public static float value
        {
            get {
                float result = _shuffleBag.Next();
                
                if(result == _lastValue)
                {
                    _sameCount++;
                }

                if(_sameCount > MaxSameCount)
                {
                    _sameCount = 0;
                    for(int i = 0; i < 10; i++)
                    {
                        result = _shuffleBag.Next();
                        if(result != _lastValue)
                            break;
                    }
                }
                _lastValue = result;
                return result;
            }
        }
    }
}
