/*
 * Records one running service instance by name, host machine name, physical path and URL, so other
 * entities can refer to it.
 */
namespace com.aldalin.brasalor.Domain.Entities.Others
{
    public class ServiceInstance : AbstractDataObject
    {
        public virtual string Name { get; set; }
        public virtual string MachineName { get; set; }
        public virtual string PhysicalPath { get; set; }
        public virtual string Url { get; set; }
    }
}
