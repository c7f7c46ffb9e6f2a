/*
 * Static factories that each build one list row for a friend from a prefab under Resources. Each
 * one instantiates its prefab, names it with the friend ID so rows can be told apart, puts it
 * under the given parent with local scale reset to 1, and fills the name, rank and level widgets.
 * The three entity-based builders draw the portrait from the card thumbnail. The acceptation
 * builder also raises the unapproved-request count kept on the Friend Grid's
 * AcceptFriendListStrategy, so it needs that grid in the scene.
 */
using System;
using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Friend;
using Sugoroku.Card;
using Debug = UnityEngine.Debug;
using Sugoroku.Card.List.Widget;

namespace Sugoroku.Friend {
    public class FriendUtility {
        /// <summary>
        /// Builds a friend-list row from the friend, user status and card parts of one entry.
        /// </summary>
        public static GameObject InstantiateFriendButton(GameObject parentGameObject, FriendListJSONEntity friendListJSONEntity) {
            FriendTableEntity friend =  friendListJSONEntity.Friend;
            UserStatusTableEntity userStatus = friendListJSONEntity.UserStatus;
            UserCardTableEntity userCard = friendListJSONEntity.UserCard;

            // Resources.Load returns null for an unknown path and Instantiate then throws, so the
            // prefab path must match the asset.
            GameObject friendButtonPrefab = (GameObject) GameObject.Instantiate(Resources.Load("prefab/Friend/Friend Button"));
            friendButtonPrefab.name = "Friend Button" + friend.FriendId;
            friendButtonPrefab.transform.parent = parentGameObject.transform;
            // Setting transform.parent keeps world scale, so the local scale is set back to 1 to
            // match the parent's units.
            friendButtonPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            UILabel nameLabel = friendButtonPrefab.transform.FindChild("Name/Name Label").GetComponent<UILabel>();
            nameLabel.text = userStatus.Name;

            UILabel rankLabel = friendButtonPrefab.transform.FindChild("Rank Panel/Value Label").GetComponent<UILabel>();
            rankLabel.text = userStatus.Rank.ToString();

            UILabel lastLoginLabel = friendButtonPrefab.transform.FindChild("Login Panel/Value Label").GetComponent<UILabel>();
            // The last-login text comes from FriendApplicationService.CalculateLastLogin applied
            // to the stored login time.
            lastLoginLabel.text = FriendApplicationService.CalculateLastLogin(userStatus.DateLogin);

            UI2DSprite friendPortrait = friendButtonPrefab.transform.FindChild("Friend 2D Sprite").GetComponent<UI2DSprite>();

            Texture2D thumbnail = CardUtility.LoadThumbnailImage(userCard.CardId);
            // The sprite covers the texture from its bottom-left corner out to the portrait
            // widget's width and height. It pivots at the bottom-left, uses 100 pixels per unit,
            // one pixel of extrusion and a full-rectangle mesh. The thumbnail must be at least
            // that large, or Unity rejects the rect.
            Sprite thumbnailSprite = Sprite.Create(
                thumbnail,
                new Rect(0, 0, friendPortrait.width, friendPortrait.height),
                new Vector2(0f, 0f),
                100.0f,
                1,
                SpriteMeshType.FullRect
            );
            friendPortrait.sprite2D = thumbnailSprite;
            
            UILabel levelLabel = friendButtonPrefab.transform.FindChild("Level Panel/Value Label").GetComponent<UILabel>();
            levelLabel.text = userCard.Level.ToString();

            // Non-favorites hide the star icon and move the name left to -110; favorites show the
            // icon and keep the name at -85, 25 units further right.
            if ( !friend.Favorite ) {
                friendButtonPrefab.transform.Find("Name/FavoriteIcon").gameObject.SetActive(false);
				friendButtonPrefab.transform.Find("Name/Name Label").localPosition = new Vector3(-110f, 0.0f, 0.0f);
            } else {
                friendButtonPrefab.transform.Find("Name/FavoriteIcon").gameObject.SetActive(true);
				friendButtonPrefab.transform.Find("Name/Name Label").localPosition = new Vector3(-85f, 0.0f, 0.0f);
			}
            // This row shows no points, so the point label is hidden.
            friendButtonPrefab.transform.Find("PointLabel").gameObject.SetActive(false);

            // The portrait's collider is turned off so the portrait takes no touches of its own.
            friendButtonPrefab.transform.Find("Friend 2D Sprite").GetComponent<BoxCollider>().enabled = false;

            return friendButtonPrefab;
        }

        /// <summary>
        /// Builds a row from plain values and a card record using the nml_more FriendMenu prefab.
        /// Instead of a portrait and login time, it shows a card icon, boost values and a point
        /// bonus.
        /// </summary>
        public static GameObject InstantiateFriendButton(GameObject parentGameObject, uint friendId, string name, int rank, int point, DateTime dateLogin, UserCardTableEntity cardData) {
            GameObject friendButtonPrefab = (GameObject) GameObject.Instantiate(Resources.Load("prefab/Main/nml_more/FriendMenu"));
			friendButtonPrefab.name = "Friend Button" + friendId;
			friendButtonPrefab.transform.parent = parentGameObject.transform;
			friendButtonPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			UILabel nameLabel = friendButtonPrefab.transform.FindChild("Name Label").GetComponent<UILabel>();
            nameLabel.text = name;

			UILabel rankLabel = friendButtonPrefab.transform.FindChild("Rank Panel/Value Label").GetComponent<UILabel>();
			rankLabel.text = rank.ToString();

			ItemIcon itemIcon = friendButtonPrefab.transform.FindChild("CardIcon").GetComponent<ItemIcon>();            
            // The icon is chosen by card ID within the Card category.
            itemIcon.changeIcon(ItemIcon.Category.Card, cardData.CardId);

			UILabel levelLabel = friendButtonPrefab.transform.FindChild("Level Panel/Value Label").GetComponent<UILabel>();            
			levelLabel.text = cardData.Level.ToString();

            BoostLabel boostLabel = friendButtonPrefab.transform.FindChild("Level Panel/Boost Label").GetComponent<BoostLabel>();
            // Boost HP and attack come straight from the card record.
            boostLabel.SetBoost(cardData.BoostHp, cardData.BoostAtk);

            UILabel pointLabel = friendButtonPrefab.transform.Find("PointLabel").GetComponent<UILabel>();
            // Points are shown with a leading plus: 15 becomes "+15", and a negative value such as
            // -3 becomes "+-3".
            pointLabel.text = "+" + point.ToString();

            ThumbButton thumbButton = friendButtonPrefab.transform.Find("CardIcon").GetComponent<ThumbButton>();
            // The ThumbButton on the card icon keeps the whole card record.
            thumbButton.cardData = cardData;
            
            // ふれんどカードの場合にはサムネイルアイコンにふれんどのマークを表示
            if( !cardData.isFriend ){
                // The friend mark on the icon follows cardData.isFriend: off when false, on when
                // true.
                friendButtonPrefab.transform.Find("FriendIcon").gameObject.SetActive(false);
            }else{
                friendButtonPrefab.transform.Find("FriendIcon").gameObject.SetActive(true);
            }
            
            return friendButtonPrefab;
        }

        /// <summary>
        /// Builds a row for a pending friend request and counts it toward the unapproved total.
        /// </summary>
        public static GameObject InstantiateAcceptationButton(GameObject parentGameObject, FriendListJSONEntity friendListJSONEntity) {
            FriendTableEntity friend =  friendListJSONEntity.Friend;
            UserStatusTableEntity userStatus = friendListJSONEntity.UserStatus;
            UserCardTableEntity userCard = friendListJSONEntity.UserCard;

            GameObject friendButtonPrefab = (GameObject) GameObject.Instantiate(Resources.Load("prefab/Friend/Accept Button"));
            friendButtonPrefab.name = "Accept Button" + friend.FriendId;
            friendButtonPrefab.transform.parent = parentGameObject.transform;
            friendButtonPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            UILabel nameLabel = friendButtonPrefab.transform.FindChild("Name Label").GetComponent<UILabel>();
            nameLabel.text = userStatus.Name;

            UILabel rankLabel = friendButtonPrefab.transform.FindChild("Rank Panel/Value Label").GetComponent<UILabel>();
            rankLabel.text = userStatus.Rank.ToString();
            UILabel lastLoginLabel = friendButtonPrefab.transform.FindChild("Login Panel/Value Label").GetComponent<UILabel>();
            lastLoginLabel.text = FriendApplicationService.CalculateLastLogin(userStatus.DateLogin);

            UI2DSprite friendPortrait = friendButtonPrefab.transform.FindChild("Friend 2D Sprite").GetComponent<UI2DSprite>();
            Texture2D thumbnail = CardUtility.LoadThumbnailImage(userCard.CardId);
            Sprite thumbnailSprite = Sprite.Create(
                thumbnail,
                new Rect(0, 0, friendPortrait.width, friendPortrait.height),
                new Vector2(0f, 0f),
                100.0f,
                1,
                SpriteMeshType.FullRect
            );
            friendPortrait.sprite2D = thumbnailSprite;

            UILabel levelLabel = friendButtonPrefab.transform.FindChild("Level Panel/Value Label").GetComponent<UILabel>();
            levelLabel.text = userCard.Level.ToString();

            // Looks up the AcceptFriendListStrategy on UI Root/Friend Scroll View/Friend Grid. A
            // missing object or component along that path throws a NullReferenceException before
            // the count changes.
            IAcceptFriendListStrategy asscept_handle = GameObject.Find("UI Root").transform.Find("Friend Scroll View/Friend Grid").GetComponent<AcceptFriendListStrategy>();
            // -1 means the count was never set, so it starts from 0 before the increment: the
            // first row moves -1 to 1, and later rows give 2, 3 and so on.
            if( asscept_handle.CountFriendUnapproved == (-1) ){
                asscept_handle.CountFriendUnapproved = 0;
            }
            ++asscept_handle.CountFriendUnapproved;
            return friendButtonPrefab;
        }

        /// <summary>
        /// Builds a row for the send-mail list with the same name, rank, login, portrait and level
        /// fields, but with no favorite, point or counter handling.
        /// </summary>
        public static GameObject InstantiateSendMailButton(GameObject parentGameObject, FriendListJSONEntity friendListJSONEntity) {
            FriendTableEntity friend =  friendListJSONEntity.Friend;
            UserStatusTableEntity userStatus = friendListJSONEntity.UserStatus;
            UserCardTableEntity userCard = friendListJSONEntity.UserCard;

            GameObject friendButtonPrefab = (GameObject) GameObject.Instantiate(Resources.Load("prefab/Friend/SendMail Button"));
            friendButtonPrefab.name = "SendMail Button" + friend.FriendId;
            friendButtonPrefab.transform.parent = parentGameObject.transform;
            friendButtonPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            UILabel nameLabel = friendButtonPrefab.transform.FindChild("Name Label").GetComponent<UILabel>();
            nameLabel.text = userStatus.Name;

            UILabel rankLabel = friendButtonPrefab.transform.FindChild("Rank Panel/Value Label").GetComponent<UILabel>();
            rankLabel.text = userStatus.Rank.ToString();
            UILabel lastLoginLabel = friendButtonPrefab.transform.FindChild("Login Panel/Value Label").GetComponent<UILabel>();
            lastLoginLabel.text = FriendApplicationService.CalculateLastLogin(userStatus.DateLogin);

            UI2DSprite friendPortrait = friendButtonPrefab.transform.FindChild("Friend 2D Sprite").GetComponent<UI2DSprite>();
            Texture2D thumbnail = CardUtility.LoadThumbnailImage(userCard.CardId);
            Sprite thumbnailSprite = Sprite.Create(
                thumbnail,
                new Rect(0, 0, friendPortrait.width, friendPortrait.height),
                new Vector2(0f, 0f),
                100.0f,
                1,
                SpriteMeshType.FullRect
            );
            friendPortrait.sprite2D = thumbnailSprite;

            UILabel levelLabel = friendButtonPrefab.transform.FindChild("Level Panel/Value Label").GetComponent<UILabel>();
            levelLabel.text = userCard.Level.ToString();

            return friendButtonPrefab;
        }
    }
}
