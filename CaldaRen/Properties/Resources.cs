namespace CaldaRen.Properties
{
    /// <summary>
    /// The user messages of the job database's selection checks (012 ArtTSDataBase).
    /// </summary>
    public static class Resources
    {
        public static string TSDKGroupBelongstoAnother { get { return "The group belongs to another group."; } }
        public static string TSDKHierarchyNotBroken { get { return "The shape is part of a hierarchy. Remove the hierarchy first."; } }
        public static string TSDKLayerLocked { get { return "The layer {0} is locked."; } }
        public static string TSDKLayerNotVisible { get { return "The layer {0} is not visible."; } }
        public static string TSDKMemberofAnotherGroup { get { return "An element is already a member of another group."; } }
        public static string TSDKOnlyEntitiesandGroups { get { return "Only entities and groups can be grouped."; } }
        public static string TSDKRailCut { get { return "The item is a rail cut."; } }
        public static string TSDKRightClickItem { get { return " Right click the item for the actions it allows."; } }
    }
}
