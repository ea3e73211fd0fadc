using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Bridetec/UI/Daikon Forge/Message Scroller")]
public class UIMessageDisplay : MonoBehaviour {

    /// <summary>
    /// Label used to generate all others. This label can be invisible, but should be visible in the editor for
    /// convenience
    /// </summary>
    public dfLabel lblTemplate;

    public static UIMessageDisplay Instance;

    /// <summary>
    /// Time (in seconds) before a message is destroyed
    /// </summary>
    public float timeBeforeFade = 3f;

    /// <summary>
    /// Time (in seconds) of the fade out
    /// </summary>
    public float fadeTime = 2f;

    /// <summary>
    /// The amount of messages that can be shown at the same time
    /// </summary>
    public int messageCap = 9;
    
    List<MessageInfo> messages = new List<MessageInfo>();
    
    class MessageInfo {
        public dfLabel label;
        public float startTime;
    }
    
    public void AddMessage( string text )
    {
        if( lblTemplate == null )
            return;
        
        // Each message is its own copy of the template and is destroyed when it expires, not
        // pooled.
        var messageGo = Instantiate( lblTemplate.gameObject ) as GameObject;
        messageGo.transform.parent = transform;
        messageGo.transform.position = lblTemplate.transform.position;
        messageGo.name = "Message" + messages.Count;
        
        var lbl = messageGo.GetComponent<dfLabel>();
        var pos = lbl.Position;
        lbl.Text = text;
        lbl.IsVisible = true;
        lbl.Update();
        
        // Remove old messages
        if( messages.Count >= messageCap )
        {
            for( int i = messages.Count; i >= messageCap; i-- )
            {
                RemoveMessage(0);
            }
        }
        
        // Position below previous messages
        if( messages.Count > 0 )
        {
            // The newest message keeps the template's y. Older ones are pushed out by the summed
            // heights of the messages that follow them.
            float y = lbl.Position.y, h = 0f;
            
            // Walks from newest to oldest so each label's offset includes the heights of all newer
            // labels.
            for( int i = messages.Count-1; i >= 0; i-- )
            {
                var baseLbl = messages[i].label;
                
                h += baseLbl.Height;
                baseLbl.Position = new Vector3( pos.x, h + y );
            }
        }
        
        messages.Add( new MessageInfo {
            label = lbl,
            startTime = Time.realtimeSinceStartup
        } );
    }
    
    public void RemoveMessage( int index )
    {
        Destroy( messages[index].label.gameObject );
        messages.RemoveAt(index);
    }
    
    void OnEnable() {
    }
    
    void Start () {
        Instance = this;
        if( lblTemplate == null )
        {
            lblTemplate = GetComponentInChildren<dfLabel>();
            lblTemplate.IsVisible = false;
        }
    }
    
    void Update () {
        // Iterates backwards so that RemoveMessage(i) does not shift entries that have not been
        // visited yet.
        for( int i = messages.Count-1; i >= 0; i-- )
        {
            var msg = messages[i];
            var t = Time.realtimeSinceStartup - msg.startTime;
            if( t < timeBeforeFade )
                continue;

            if( (t - timeBeforeFade) >= fadeTime )
                 RemoveMessage(i);
            else
                msg.label.Opacity = 1f - (t - timeBeforeFade) / fadeTime;
        }
    }
}
