namespace MelraDex.Core.Data.Dao
{
    // placeholder: written by the database helper
    public abstract class BaseDao
    {
    }
}
