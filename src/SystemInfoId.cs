/*
 * IDs of system texts in MultiLanguageConfig, named where the code casts them.
 */
public enum SystemInfoId
{
    carNoPlace = 0
}
