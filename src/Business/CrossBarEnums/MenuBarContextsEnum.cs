namespace Assets.Scripts.Business.CrossBarEnums
{
    /// <summary>
    /// What the contextual menu bar was opened on; MenuBarContextHolder carries it on each
    /// selectable object. Unknown is member zero, so a holder whose type was never set opens no bar.
    /// </summary>
    public enum MenuBarContextsEnum
    {
        Unknown,
        None,
        MenuView,
        MenuButton,
        MainMenuModules,
        MainMenuShowcaseModule,
        ModuleButton,
        MediaButton,
        SearchMediaButton,
        MovieButton,
        MovieButtonInGroup,
        MovieSynopsis,
        MovieButtonInMoviesWithFavoriteScenes,
        TvShowButton,
        TvShowSeasonButton,
        TVShowEpisodeButton,
        TVShowEpisodeSynopsis,
        CustomButton,
        CustomSynopsis,
        CustomGroupButton,
        KaraokeButton,
        KaraokeSynopsis,
        BonusVideoButton,
        BonusCategoryButton,
        CategoryButton,
        CategoryMenu,
        FirstLetterMenu,
        FavouriteSceneButton,
        FavouriteSceneInMoviesWithFavoriteScenes,
        FavouriteScenesFromItemMenu
    }
}
