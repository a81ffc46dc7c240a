using Config;
using UnityEngine;

namespace Ad {
    /// <summary>
    /// 插屏广告展示条件: counts the games played since the last interstitial and remembers when
    /// it showed. An interstitial may show once enough games were played and the remote cooldown
    /// (ConfigData.adCd, seconds of unscaled game time) has passed since the last one.
    /// </summary>
    public class InterstitialAdDisplayConditions {
        //两次插屏之间至少要玩的局数
        private const int MIN_GAMES_PLAYED = 1;

        private static InterstitialAdDisplayConditions instance;

        private int gamesPlayed = 0;
        private bool hasDisplayed = false;
        //上次展示的时间(秒)
        private float lastDisplayTime = 0;

        /// <summary>
        /// Nothing else starts the remote config, and this is its only reader, so the first use
        /// starts the fetch, once.
        /// </summary>
        private InterstitialAdDisplayConditions() {
            WaterConfig.getInstance().init();
        }

        public static InterstitialAdDisplayConditions getInstanace() {
            if (instance == null) {
                instance = new InterstitialAdDisplayConditions();
            }
            return instance;
        }

        /// <summary>
        /// Until the config arrives adCd is 0, so only the game count matters. A failed parse
        /// leaves the config null, which also counts as no cooldown.
        /// </summary>
        public bool AreConditionsMet() {
            ConfigData config = WaterConfig.getInstance().config;
            int adCd = config == null ? 0 : config.adCd;
            bool cooledDown = !hasDisplayed || Time.unscaledTime - lastDisplayTime >= adCd;
            return gamesPlayed >= MIN_GAMES_PLAYED && cooledDown;
        }

        public void GamePlayed() {
            gamesPlayed++;
        }

        /// <summary>
        /// Also called after reward videos and the native popup: any full-screen ad restarts the
        /// cooldown and the game count.
        /// </summary>
        public void InterstitialDisplayed() {
            gamesPlayed = 0;
            hasDisplayed = true;
            lastDisplayTime = Time.unscaledTime;
        }
    }
}
