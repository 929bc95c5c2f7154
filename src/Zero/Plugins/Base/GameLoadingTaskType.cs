namespace Zero.Plugins.Base
{
    /// <summary>
    /// The loading tasks whose progress the loading view weighs.
    /// </summary>
    public enum GameLoadingTaskType
    {
        None,
        GameUpdate,
        ResDepFile,
        ShaderList,
        GameCritRes,
        GameInit,
        Login,
        ConnectToServer,
        ResPreloadForCreateRole,
        GameScenePreload,
        GameScene,
        ChangeRoles,
        DLCUpdate,
    }
}
