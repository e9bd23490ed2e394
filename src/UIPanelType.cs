/// <summary>
/// Every panel the UIManager can open. Resources/UIPanelType.json maps each name to its prefab.
/// </summary>
public enum UIPanelType
{
    HOME_PAGE,
    OFFLINE_PAGE,
    SCENE_PAGE,
    CAR_PAGE,
    CASH_PAGE,
    SIGN_PAGE,
    SIGN_PANEL,
    PHONE_PANEL,
    GETPHONE_PANEL,
    RACINGCAR_PAGE,
    TURNTABLE_PAGE,
    RANK_PAGE,
    REDTASK_PAGE,
    HBRED_PAGE,
    HB_PAENL,
    HOUSE_PAGE,
    ICE_PANEL,
    TREASURE_PAGE,
    WIN_PAGE,
    LOSE_PAGE,
}
