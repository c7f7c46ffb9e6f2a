/*
 * Lazily created singleton that holds one DataMarqueeStrategy and asks the scene object named
 * "Data Api Broker" to fill it. requestMarqueeText fetches at most once per calendar day once data
 * has arrived. The strategy is cleared before each request, so getMessage returns empty text until
 * the broker's response is applied.
 */
using Sugoroku.Api.Data;
using System;
using UnityEngine;

// お知らせテキスト
public class MarqueeManager
{
	static MarqueeManager instance = null;
	private DataMarqueeStrategy marqueeStrategy = null;

	public static MarqueeManager Instance
	{
		get
		{
			if (instance == null) {
				instance = new MarqueeManager();
			}
			return instance;
		}
	}

	public void requestMarqueeText()
	{
		if(marqueeStrategy != null){
			DateTime now = DateManager.Instance.getCurrentTime();
			// lastUpdateTime keeps its default value until Execute runs, so a request whose data
			// never arrived is retried on the next call.
			if (marqueeStrategy.lastUpdateTime.Date.Equals(now.Date)) {
				return;
			}
		}

		GameObject brokerObject = GameObject.Find("Data Api Broker");
		if (brokerObject == null) {
			return;
		}
		DataApiBroker broker = brokerObject.GetComponent<DataApiBroker>();
		if (broker == null) {
			return;
		}
		if(marqueeStrategy == null){
			marqueeStrategy = new DataMarqueeStrategy();
		}

		marqueeStrategy.initialize();
		broker.RequestDataMarquee(marqueeStrategy);
	}

	public string getMessage(DataMarqueeStrategy.SceneId sceneId, int orderId)
	{
		if (marqueeStrategy == null) {
			return string.Empty;
		}
		return marqueeStrategy.getMessage(sceneId, orderId);
	}
}
