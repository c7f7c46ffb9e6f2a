/*
 * Holds the instance code and scenario status returned by the stage/start request.
 */
namespace Sugoroku.Api.Db.Master
{
    public class StartTableEntity : TableEntity
    {
        public StartTableEntity()
        {
        }

        public string InstanceCode { get; set; }
        public byte ScenarioStatus { get; set; }
    }
}
