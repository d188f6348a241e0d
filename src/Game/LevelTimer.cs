/*
 * Counts the level's play time each frame and grades it into a medal; freezes pause the count and
 * stopping ends it, as no member clears the stop.
 */
using UnityEngine;

namespace game
{
    // The level's clock. The medal is 3 (gold) up to GoldTime seconds, 2 (silver) up to SilverTime, then 1.
    public class LevelTimer : MonoBehaviour
    {
        public float GoldTime;
        public float SilverTime;

        private float _frozenTime;
        private bool _isStopped;

        public static LevelTimer Instance { get; private set; }

        public float GameMainTimer { get; private set; }

        public int CurrentMedal => GameMainTimer <= GoldTime ? 3 : GameMainTimer <= SilverTime ? 2 : 1;

        private void Awake()
        {
            Instance = this;
        }

        private void Update()
        {
            if (_isStopped)
            {
                return;
            }
            // Frozen time is spent before the clock runs; the frame that ends a freeze adds
            // nothing, even if part of it was left over.
            if (_frozenTime > 0)
            {
                _frozenTime -= Time.deltaTime;
                return;
            }
            GameMainTimer += Time.deltaTime;
        }

        public void AdjustTimers(float delta)
        {
            GoldTime += delta;
            SilverTime += delta;
        }

        /// <summary>
        /// Calls add up: freezing 5 s twice pauses the clock for 10 s.
        /// </summary>
        public void FreezeTimer(float time)
        {
            _frozenTime += time;
        }

        public void StopTimer()
        {
            _isStopped = true;
        }
    }
}
