using Sugoroku.Api.Db.User;

namespace Sugoroku.Api.Mail
{
	/// <summary>
	/// One mail of "mail/list" with its sender's status and leader card (both unset when the
	/// reply's user list lacks the sender).
	/// </summary>
	public class UserMailJSONEntity
	{
		public UserMailTableEntity UserMail { get; set; }
		public UserStatusTableEntity UserStatus { get; set; }
		public UserCardTableEntity UserCard { get; set; }
	}
}
