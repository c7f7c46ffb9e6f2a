/*
 * Holds the latest and required version strings passed to an IAuthVersionStrategy.
 */
using UnityEngine;

namespace Sugoroku.Api.Auth {
    /// <summary>
    /// 最新バージョン情報を格納するクラス
    /// </summary>
    public class VersionEntity {
        
        public string Latest { get; set; }

        public string Requirement { get; set; }
    }
}
