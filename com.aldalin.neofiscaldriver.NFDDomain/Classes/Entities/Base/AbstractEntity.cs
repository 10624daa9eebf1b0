/*
 * Integer key of every stored entity, assigned by the database on insert.
 */
namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base
{
    public abstract class AbstractEntity
    {
        public virtual int Id { get; set; }
    }
}
