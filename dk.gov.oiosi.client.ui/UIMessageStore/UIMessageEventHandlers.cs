namespace dk.gov.oiosi.client.ui.UIMessageStore
{
    /// <summary>A message was added to a UIFolder.</summary>
    public delegate void UIMessageAddedEventHandler(UIMessage message);

    /// <summary>A message was removed from a UIFolder.</summary>
    public delegate void UIMessageRemovedEventHandler(UIMessage message);

    /// <summary>A message (its metadata) changed.</summary>
    public delegate void UIMessageChangedEventHandler(UIMessage message);
}
