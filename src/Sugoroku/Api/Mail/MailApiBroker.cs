/*
 * Wraps the four mail endpoints. Each Request method stores its strategy in a field and starts a
 * GetJSON coroutine, and the matching Respond method routes the result back, sending errors to the
 * strategy's Fail. The list reply is passed on as a parsed dictionary. The send, read and delete
 * replies are reduced to whether the JSON decodes to the boolean true. GetUserMail is a static
 * helper that turns one mail dictionary from a reply into a UserMailTableEntity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Api.Mail
{
	/// <summary>
	/// Broker for mail: list (all, or only unread), send to a friend, mark read, delete. Each
	/// request keeps the strategy it was given; the reply goes to its Execute, an error to Fail.
	/// </summary>
	public class MailApiBroker : ApiBroker
	{
		private const string PATH_LIST = "mail/list";
		private const string PATH_SEND = "mail/send";
		private const string PATH_READ = "mail/read";
		private const string PATH_DELETE = "mail/delete";

		private IMailListStrategy mailListStrategy;
		private IMailSendStrategy mailSendStrategy;
		private IMailReadStrategy mailReadStrategy;
		private IMailDeleteStrategy mailDeleteStrategy;
		private int unreadOnly;

		public static UserMailTableEntity GetUserMail(IDictionary mailDictionary)
		{
			DictionaryConverter conv = new DictionaryConverter(mailDictionary);
			UserMailTableEntity mail = new UserMailTableEntity();
			mail.MailId = conv.convertUInt("mail_id", 0);
			mail.ReceiverId = conv.convertUInt("receiver_id", 0);
			mail.SenderId = conv.convertUInt("sender_id", 0);
			mail.Status = conv.convertByte("status", 0);
			mail.Message = conv.convertString("message", string.Empty);
			mail.DateInsert = conv.convertDate("date_insert", DATE_FORMAT);
			mail.DateUpdate = conv.convertDate("date_update", DATE_FORMAT);
			return mail;
		}

		// unread = 1: 未読メールのみ。その件数を strategy.CountMail に入れる (バッジ表示用)
		public void RequestMailList(IMailListStrategy strategy, int unread = 0)
		{
			mailListStrategy = strategy;
			// Kept so the reply handler knows whether to count the mails; it holds until the next
			// list request.
			unreadOnly = unread;
			IDictionary<string, string> parameters = null;
			// Only the value 1 adds the unread parameter; any other value asks for the full list.
			if (unread == 1)
			{
				parameters = new Dictionary<string, string>();
				parameters.Add("unread", "1");
			}
			StartCoroutine(GetJSON(PATH_LIST, RespondMailList, parameters));
		}

		private void RespondMailList(string json)
		{
			if (apiException != null)
			{
				mailListStrategy.Fail(apiException);
				return;
			}
			IDictionary result = (IDictionary)Json.Deserialize(json);
			if (unreadOnly == 1)
			{
				// A null reply or a missing mail entry counts as zero mails.
				IList mails = (result == null) ? null : (IList)result["mail"];
				// CountMail is set before Execute, so Execute can already read it.
				mailListStrategy.CountMail = (mails == null) ? 0 : mails.Count;
			}
			mailListStrategy.Execute(result);
		}

		public void RequestMailSend(uint receiverId, string message, IMailSendStrategy strategy)
		{
			mailSendStrategy = strategy;
			IDictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("receiver_id", receiverId.ToString());
			parameters.Add("message", message);
			StartCoroutine(GetJSON(PATH_SEND, RespondMailSend, parameters));
		}

		private void RespondMailSend(string json)
		{
			if (apiException != null)
			{
				mailSendStrategy.Fail(apiException);
				return;
			}
			// true.Equals gives false for anything but a decoded boolean true, such as null, false
			// or an object, so every other reply reaches Execute as false.
			mailSendStrategy.Execute(true.Equals(Json.Deserialize(json)));
		}

		public void RequestMailRead(uint mailId, IMailReadStrategy strategy)
		{
			mailReadStrategy = strategy;
			StartCoroutine(GetJSON(PATH_READ, RespondMailRead, MailIdParameter(mailId)));
		}

		private void RespondMailRead(string json)
		{
			if (apiException != null)
			{
				mailReadStrategy.Fail(apiException);
				return;
			}
			mailReadStrategy.Execute(true.Equals(Json.Deserialize(json)));
		}

		public void RequestMailDelete(uint mailId, IMailDeleteStrategy strategy)
		{
			mailDeleteStrategy = strategy;
			StartCoroutine(GetJSON(PATH_DELETE, RespondMailDelete, MailIdParameter(mailId)));
		}

		private void RespondMailDelete(string json)
		{
			if (apiException != null)
			{
				mailDeleteStrategy.Fail(apiException);
				return;
			}
			mailDeleteStrategy.Execute(true.Equals(Json.Deserialize(json)));
		}

		/// <summary>
		/// Read and delete send the same single mail_id parameter.
		/// </summary>
		private static IDictionary<string, string> MailIdParameter(uint mailId)
		{
			IDictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("mail_id", mailId.ToString());
			return parameters;
		}
	}
}
