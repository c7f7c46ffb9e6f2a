/*
 * Keeps a single FriendInviteContext alive across scene loads. A later duplicate destroys its
 * whole GameObject in Start, not just the component.
 */
namespace Sugoroku.Friend.Invite {
    public class FriendInviteContext : SingletonMonoBehaviour<FriendInviteContext> {
        private void Start() {
            if (this != SingletonMonoBehaviour<FriendInviteContext>.Instance) {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }
        
        private void Update() {
        }
    }

}
