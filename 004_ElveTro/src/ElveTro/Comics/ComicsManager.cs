/*
 * Spawns clickable comics pieces at random configured positions on a timer that reschedules
 * itself. Start picks a location index from the scene name, loads ComicsSettings and schedules
 * StartInterval after startDelay. Each StartInterval checks its gates, rolls against a chance, may
 * spawn a piece away from the previous position, and then schedules itself again after
 * timeInterval. Any gate that returns early also skips that rescheduling, so the loop stops for
 * this manager. Pieces report clicks through OnCollected, and the static FirstPaintCollected is
 * shared with ComicsPiece.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;

namespace ElveTro.Comics {
    public class ComicsManager : MonoBehaviour {

        // Публичные поля
        public static bool FirstPaintCollected;

        // Служебные поля
        private int lastRandomId = -1;
        private ComicsSettings settings;

        /// <summary>
        /// Counts intervals that got past the gates, whether or not a piece spawned, and raises the
        /// location chance step by step.
        /// </summary>
        private int incrementIndex;
        /// <summary>
        /// Index into settings.Locations, chosen in Start from the scene name.
        /// </summary>
        private int currentLocation;
        /// <summary>
        /// Pieces clicked in this scene. At two, StartInterval returns without rescheduling.
        /// </summary>
        private int currentCollected;

        // Сериализуемые поля
        [SerializeField]
        private List<Vector3> positions;

        [SerializeField]
        private float startDelay;
        [SerializeField]
        private float timeInterval;
        [SerializeField]
        private float disappearTime;
        [SerializeField]
        private int chancePercent;

        [SerializeField]
        private bool showOnlyIfZeroCollected;
        [SerializeField]
        private bool showOnlyIfHintsDisabled;

        [SerializeField]
        private ComicsPiece comicsPiecePrefab;

        /// <summary>
        /// Example: chance 10, chanceIncrement 5 and incrementIndex 3 give 25. Results are clamped
        /// to 0..100, and a location index past the list gives 0.
        /// </summary>
        private int GetIncrementedChance() {
            if (currentLocation < settings.Locations.Count) {
                return Mathf.Clamp(settings.Locations[currentLocation].chance
                    + incrementIndex * settings.Locations[currentLocation].chanceIncrement, 0, 100);
            }

            return 0;
        }

        // Приватные методы
        private void StartInterval() {

            List<int> ignoredIndeces = new List<int>();

            // The int overload of Random.Range excludes its max, so random is 0..100 inclusive.
            int random = UnityEngine.Random.Range(0, 101); // 0...100

            // пока 2 не увидят - показываем
            if (currentCollected >= 2) {
                return;
            }

            int chance = 0;
            // A nonzero chancePercent is a fixed chance that ignores the location settings and the
            // increments.
            if (chancePercent != 0) {
                chance = chancePercent;
            } else {
                chance = GetIncrementedChance();
            }

            ComicsProfileData data = ProfileManager.GetProfileData<ComicsProfileData>();
            var coomonProfileData = ProfileManager.GetProfileData<ElveTro.Base.Profile.CommonSettings>();

            if (showOnlyIfZeroCollected && data.paintCount > 0) {
                return;
            }

            if (showOnlyIfZeroCollected && data.isTutorialComplete) {
                return;
            }

            if (showOnlyIfZeroCollected && FirstPaintCollected) {
                return;
            }

            if (showOnlyIfHintsDisabled && coomonProfileData.hints) {
                return;
            }

            // Stops once the profile holds settings.maxValue pictures.
            if (data.paintCount >= settings.maxValue) {
                return;
            }

            if (GetAvailable(random, chance)) {
                // With a single position nothing is excluded, because excluding it would leave
                // RandomRangeWithIgnored no value, and it would throw.
                if (lastRandomId >= 0 && positions.Count > 1) {
                    ignoredIndeces.Add(lastRandomId);
                }

                int index = RandomRangeWithIgnored(0, positions.Count, ignoredIndeces);
                lastRandomId = index;

                // создаем Картину
                ComicsPiece piece = Instantiate(comicsPiecePrefab, positions[index], comicsPiecePrefab.transform.rotation, gameObject.transform);

                // A zero disappearTime falls back to the lifetime from settings.
                if (disappearTime == 0)
                    piece.Init(settings.time, OnCollected);
                else
                    piece.Init(disappearTime, OnCollected);
            }

            incrementIndex++;
            TimeManager.PutTimeAction(timeInterval, StartInterval);
        }

        private void Start()
        {
            var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

            if (sceneName.Contains("LVL_G")) {
                currentLocation = 0;
            } else if (sceneName.Contains("LVL-")) {
                // Drops the four-character prefix and reads the next character, so "LVL-2..."
                // gives location 2. Any other character gives 0, and names matching neither
                // pattern keep the default 0.
                string subStr = sceneName.Remove(0, 4);
                char minimapLocationIndex = subStr[0];

                if (minimapLocationIndex == '1')
                    currentLocation = 1;
                else if (minimapLocationIndex == '2')
                    currentLocation = 2;
                else if (minimapLocationIndex == '3')
                    currentLocation = 3;
                else
                    currentLocation = 0;
            }

            // Must be loaded before the first StartInterval, which the delayed scheduling below
            // ensures.
            settings = SGContainer.Get<ComicsSettings>();

            TimeManager.PutTimeAction(startDelay, StartInterval);
        }

        /// <summary>
        /// The compare is inclusive: chance 0 still passes when random is 0, and chance 100 always
        /// passes.
        /// </summary>
        public bool GetAvailable(int random, int chance) {
            if (random <= chance) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Grants only a first picture; a nonzero count leaves the profile unchanged.
        /// </summary>
        public void IncrementComicsCountIfZero() {
            var profileData = ProfileManager.GetProfileData<ComicsProfileData>();
            if (profileData.paintCount == 0)
                IncrementComicsCount();
        }

        /// <summary>
        /// The first call marks the tutorial complete and raises the static flag. Every call adds
        /// one picture and saves.
        /// </summary>
        public void IncrementComicsCount() {
            var profileData = ProfileManager.GetProfileData<ComicsProfileData>();
            if (profileData.isTutorialComplete == false) {
                profileData.isTutorialComplete = true;
                FirstPaintCollected = true;
            }

            profileData.paintCount++;
            ProfileManager.Save();
        }

        // Создает случайное число без очереди в переданном списке игнорируемых
        int RandomRangeWithIgnored(int min, int max, List<int> ignored) {

            // min is inclusive and max exclusive. Example: 0..4 ignoring {2} gives length 3,
            // candidates [0,1,3], and one is picked uniformly. Ignored values are assumed distinct
            // and inside the range; the break stops filling once length slots are used.
            if (min > max) {
                throw new ArgumentException("Минимальное значения должно быть меньше максимального!");
            }

            int length = (max - min) - ignored.Count;

            if (length <= 0) {
                throw new Exception("Невозможно получить случайное число, так как список игнорируемых чисел равен заданному интервалу!");
            }

            int[] sortedArray = new int[length];

            int j = 0;
            for (int i = min; i < max; i++) {
                if (ignored.Contains(i)) {
                    continue;
                } else {
                    sortedArray[j] = i;
                    j++;

                    if (j >= length) {
                        break;
                    }
                }
            }

            return sortedArray[UnityEngine.Random.Range(0, length)];
        }

        /// <summary>
        /// Passed to each spawned piece through Init. This count is not saved.
        /// </summary>
        private void OnCollected() {
            currentCollected = currentCollected + 1;
        }
    }
}
