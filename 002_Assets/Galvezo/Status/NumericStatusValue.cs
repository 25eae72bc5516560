/*
 * Applies accumulated pre-battle modifiers to a stat as value * (1 + coefficient) + addition,
 * computed in double and cast back to the caller's type, which truncates toward zero for int and
 * long. Both modifiers start at zero and Reset restores them to zero.
 */
namespace Galvezo.Status {
    public class NumericStatusValue {
        public NumericStatusValue() {
            Reset();
        }
        
        public int GetNakedValue(int defaultValue) {
            // Example: value 100, coefficient 0.15 and addition 0.5 give 115.5, which is returned
            // as 115.
            var a = defaultValue * (1.0 + prebattleCoefficient);
            return (int)(a + prebattleAddition);
        }
        
        public long GetNakedValue(long defaultValue) {
            var a = defaultValue * (1.0 + prebattleCoefficient);
            return (long)(a + prebattleAddition);            
        }

        public float GetNakedValue(float defaultValue) {
            var a = defaultValue * (1.0 + prebattleCoefficient);
            return (float)(a + prebattleAddition);
        }

        public void AddPrebattle(double v) {
            prebattleAddition += v;
        }

        public void SubtractPrebattle(double v) {
            prebattleAddition -= v;
        }
        
        /// <summary>
        /// Coefficients add up rather than multiply: adding 0.1 twice scales by 1.2.
        /// </summary>
        public void AddPrebattleCoefficient(double v) {
            prebattleCoefficient += v;
        }

        public void SubtractPrebattleCoefficient(double v) {
            prebattleCoefficient -= v;
        }

        public void Reset() {
            prebattleCoefficient = 0.0;
            prebattleAddition = 0.0;
        }
        
        private double prebattleAddition;
        
        private double prebattleCoefficient;
    }
}
