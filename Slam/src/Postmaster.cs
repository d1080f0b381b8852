/*
 * A message hub that is created on first use and survives scene loads. Subscribers register a
 * callback for each PMMessageType, and DistributeMessage invokes the callbacks on that type's list
 * in order. SendMessage builds an EventMessage and calls its Send. Messages queued with
 * DistributeMessageOnLoad wait until SendLoadMessages delivers them and clears the queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class Postmaster : MonoBehaviour {

    /// <summary>
    /// One subscriber list per message type, indexed by the enum value and sized from
    /// NR_OF_MESSAGE_TYPES in Awake. A type whose value is not below that count has no list.
    /// </summary>
    private List<List<System.Action<EventMessage>>> distributionList;
    private static Postmaster instance = null;
		
	private List<EventMessage> messagesToSendOnLoad = null;
		
    public static Postmaster GetInstance()
    {
        // Adds the component to a new GameObject when none exists. Unity runs Awake during
        // AddComponent, so the lists are ready when this returns.
        if( instance == null )
        {
			CustomUtility.Log("Postmaster created in GetInstance()");
            GameObject go = new GameObject( "Postmaster" );
            instance = go.AddComponent( typeof( Postmaster ) ) as Postmaster;
        }
        return instance;
    }

		
    void Awake()
    {
		messagesToSendOnLoad = new List<EventMessage>(10);
		
		distributionList = new List<List<System.Action<EventMessage>>>((int)PMMessageType.NR_OF_MESSAGE_TYPES);
        for( int i = 0; i < (int)PMMessageType.NR_OF_MESSAGE_TYPES; ++i )
        {
            List<System.Action<EventMessage>> list = new List<System.Action<EventMessage>>(5);
            distributionList.Add( list );
        }
         
		DontDestroyOnLoad(this);
    }
    
		
    public void AddSubsriber( System.Action<EventMessage> aSubscriberFunction, PMMessageType messageType )
    {
        // Adding the same delegate twice for one type is ignored.
        if( distributionList[(int)messageType].Contains(aSubscriberFunction) == false)
        {
            distributionList[(int)messageType].Add( aSubscriberFunction );
        }
    }
   

    public void RemoveSubscriber( System.Action<EventMessage> aSubscriberFunction, PMMessageType messageType )
    {
        // Removing a subscriber that is not present does nothing.
        distributionList[(int)messageType].Remove( aSubscriberFunction );
    }
    
	public void SendMessage(PMMessageType messageType)
	{
		EventMessage message = new EventMessage();
		message.PMMessageType = messageType;
		message.Send();
	}
	
	public void SendMessage(PMMessageType messageType, System.Object someUserData)
	{
		EventMessage message = new EventMessage();
		message.PMMessageType = messageType;
		message.UserData = someUserData;
		message.Send();
	}
	
	
    public void DistributeMessage( EventMessage message )
    {
        int messageID = (int)message.PMMessageType;
		
		int currentListCount = distributionList[messageID].Count;
        for( int i = 0; i < distributionList[messageID].Count; ++i )
        {
            System.Action<EventMessage> subscriber = distributionList[messageID][i];
            subscriber.Invoke( message );
			
			//if a subscriber unsubscribes in the behaviour of one of the other subscriber we may crash the game.
			//this check validates that we don't change the list in the middle of this foreach loop;
			//i steps back only when this subscriber or an earlier one left, not a later one.
			if(currentListCount > distributionList[messageID].Count)
			{
				// For example, with subscribers A, B, C and i at B: if B removes itself, C slides
				// into index i, so i steps back and C runs next. If C is removed instead, B still
				// sits at i and i stays.
				if(i >= distributionList[messageID].Count || distributionList[messageID][i] != subscriber) --i;
				currentListCount = distributionList[messageID].Count;
			}
			else if(currentListCount < distributionList[messageID].Count)
			{
				// Added subscribers are counted so later removals compare against the new size;
				// those added at the end also receive this message.
				currentListCount = distributionList[messageID].Count;
			}
        }
    }
	
	public void DistributeMessageOnLoad(EventMessage message)
	{
		// Queued messages are not delivered until SendLoadMessages is called.
		messagesToSendOnLoad.Add(message);
	}
	
	public void SendLoadMessages()
	{
		// Count is read again on each pass, so messages queued during delivery are sent in the
		// same pass, before Clear.
		for(int i = 0; i < messagesToSendOnLoad.Count; i++)
		{
			DistributeMessage( messagesToSendOnLoad[i] );
		}
		messagesToSendOnLoad.Clear();
	}
}
