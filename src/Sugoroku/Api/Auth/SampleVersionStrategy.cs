using UnityEngine;

namespace Sugoroku.Api.Auth {
    /// <summary>
    /// 認証終了後の処理を記述するクラス
    /// </summary>
    public class SampleVersionStrategy : MonoBehaviour, IAuthVersionStrategy {
        // Use this for initialization
        private void Start () {
        }
        
        // Update is called once per frame
        private void Update () {
        }
        
        /// <summary>
        /// Only logs the two version strings; nothing is checked and no screen changes.
        /// </summary>
        public void Execute(VersionEntity versionEntity) {
            Debug.Log("SampleVersionStrategy#Execute");
            Debug.Log("Latest = " + versionEntity.Latest);
            Debug.Log("Requirement = " + versionEntity.Requirement);
        }
    }
}
