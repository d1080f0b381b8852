/*
 * Pairs a message type with an untyped payload and hands itself to the Postmaster singleton
 * through DistributeMessage or DistributeMessageOnLoad.
 */
using UnityEngine;
public class EventMessage
{
	private PMMessageType myType;

	private object myUserData;

	public EventMessage()
	{
		this.myUserData = null;
		// Holds NR_OF_MESSAGE_TYPES until the PMMessageType setter assigns another value.
		this.myType = PMMessageType.NR_OF_MESSAGE_TYPES;
	}

	~EventMessage()
	{
	}

	public PMMessageType PMMessageType
	{
		get
		{
			return this.myType;
		}
		set
		{
			this.myType = value;
		}
	}

	public void Send()
	{
		Postmaster.GetInstance().DistributeMessage(this);
	}

	public void SendOnLoad()
	{
		Postmaster.GetInstance().DistributeMessageOnLoad(this);
	}

	public object UserData
	{
		get
		{
			return this.myUserData;
		}
		set
		{
			this.myUserData = value;
		}
	}
}
