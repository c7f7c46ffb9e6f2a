/*
 * Holds the state of one card evolution run: the base card, the evolved master and user cards, the
 * owned materials per card id and the count needed per card id. One instance survives scene loads,
 * and SetEvolutionStart empties it for a new run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Evolution
{
	public class CardEvolutionContext : SingletonMonoBehaviour<CardEvolutionContext>
	{
		public UserCardTableEntity BaseCard { get; set; }
		/// <summary>
		/// ユーザが進化完了したカード
		/// </summary>
		public MasterCardTableEntity MasterEvolutionCard { get; set; }
		/// <summary>
		/// ベースカードの潜在能力に引き継いで出来たカード
		/// </summary>
		public UserCardTableEntity UserEvolutionCard { get; set; }
		/// <summary>
		/// 進化素材の一覧
		/// </summary>
		public IDictionary<int, List<UserCardTableEntity>> HavingMaterialCardDictionary { get; set; }
		/// <summary>
		/// 進化に必要な素材一覧（CardIdに対して必要な枚数のKVS）
		/// </summary>
		public IDictionary<int, int> NecessaryMaterialCardDictionary { get; set; }

		private void Start ()
		{
			// A copy that is not the singleton destroys its whole GameObject at Start, so only the
			// registered instance persists across scenes.
			if (this != SingletonMonoBehaviour<CardEvolutionContext>.Instance) {
				UnityEngine.Object.Destroy (this.gameObject);
				return;
			}

			UnityEngine.Object.DontDestroyOnLoad (this.gameObject);
		}

		private void Update ()
		{
		}
		
		/// <summary>
		/// ユーザが所持している素材カードを初期化する
		/// </summary>
		public void InitializeHavingMaterialCardDictionary()
		{
			HavingMaterialCardDictionary = new Dictionary<int, List<UserCardTableEntity>>();
		}
		
		/// <summary>
		/// ユーザが進化に必要な素材のディクショナリを初期化する
		/// </summary>
		public void InitializeNecessaryMaterialCardDictionary()
		{
			// Each Initialize method replaces the dictionary with a new empty one instead of
			// clearing it, so a reference taken earlier keeps its old entries.
			NecessaryMaterialCardDictionary = new Dictionary<int, int>();
		}
		
		public void SetEvolutionStart()
		{
			BaseCard = null;
			InitializeHavingMaterialCardDictionary();
			InitializeNecessaryMaterialCardDictionary();
			MasterEvolutionCard = null;
			UserEvolutionCard = null;
		}
	}
}
