/*
 * Builds the NHibernate by-code mapping of the domain entities. Compile compiles only the entities
 * that have a public mapping class here, so a new entity needs one to be stored at all. Every
 * class mapping gets a database-generated Id. The three counter types are separate root classes
 * sharing the Counter table. The sync queue items form one hierarchy in a single table. Both are
 * told apart by a Type column holding the class name, and dates and enums are stored as text.
 */
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters.Base;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Operations;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Mappings.Types;
using NHibernate.Cfg.MappingSchema;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using NHibernate.Type;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Mappings
{
    /// <summary>
    /// Отображение сущностей на таблицы локального хранилища (столбцы называются как свойства)
    /// </summary>
    public static class EntityMappings
    {
        public static HbmMapping Compile()
        {
            var mapper = new ModelMapper();
            // GetExportedTypes yields every public type, entities included. AddMappings keeps only
            // the mapping classes among them and creates each through its parameterless
            // constructor; the open generic bases are skipped.
            mapper.AddMappings(typeof(EntityMappings).Assembly.GetExportedTypes());
            return mapper.CompileMappingForAllExplicitlyAddedEntities();
        }
    }

    public abstract class AbstractEntityMapping<T> : ClassMapping<T> where T : AbstractEntity
    {
        protected AbstractEntityMapping()
        {
            // Identity key: NHibernate inserts the row as soon as an entity is saved, so it can
            // read back the generated Id.
            Id(x => x.Id, m => m.Generator(Generators.Identity));
        }
    }

    /// <summary>
    /// Shared setup for counter classes: each concrete counter is its own root class on the one
    /// Counter table.
    /// </summary>
    public abstract class AbstractCounterMapping<TCounter, TValue> : AbstractEntityMapping<TCounter> where TCounter : AbstractCounter<TValue>
    {
        protected AbstractCounterMapping()
        {
            Table("Counter");
            // Force makes every query for a counter class add its Type condition. Without it,
            // loading IntegerCounter objects would also pick up the DecimalCounter and
            // DateTimeCounter rows in the same table.
            Discriminator(m => { m.Column("Type"); m.Force(true); });
            // The Type value is the class name, for example 'IntegerCounter', so renaming a
            // counter class stops its stored rows from matching.
            DiscriminatorValue(typeof(TCounter).Name);
            Property(x => x.Name);
        }
    }

    public class IntegerCounterMapping : AbstractCounterMapping<IntegerCounter, int>
    {
        public IntegerCounterMapping()
        {
            // Each counter type has its own value column, so an IntegerCounter row fills
            // IntegerValue and leaves the other two value columns out of its inserts.
            Property(x => x.Value, m => m.Column("IntegerValue"));
        }
    }

    public class DecimalCounterMapping : AbstractCounterMapping<DecimalCounter, decimal>
    {
        public DecimalCounterMapping()
        {
            Property(x => x.Value, m => m.Column("DecimalValue"));
        }
    }

    public class DateTimeCounterMapping : AbstractCounterMapping<DateTimeCounter, System.DateTimeOffset>
    {
        public DateTimeCounterMapping()
        {
            Property(x => x.Value, m => { m.Column("DateTimeValue"); m.Type<DateTimeOffsetUserType>(); });
        }
    }

    public class MoneyRegisterMapping : AbstractEntityMapping<MoneyRegister>
    {
        public MoneyRegisterMapping()
        {
            Property(x => x.Number);
            // Number and Value are plain columns of a table named after the class, MoneyRegister.
            Property(x => x.Value);
        }
    }

    public class OperationalRegisterMapping : AbstractEntityMapping<OperationalRegister>
    {
        public OperationalRegisterMapping()
        {
            Property(x => x.Number);
            Property(x => x.Value);
        }
    }

    public class OperationMapping : AbstractEntityMapping<Operation>
    {
        public OperationMapping()
        {
            Property(x => x.DateTime, m => m.Type<DateTimeOffsetUserType>());
            Property(x => x.DocumentNumber);
            Property(x => x.NumberInWorkSession);
            Property(x => x.OFDDocumentNumber);
            Property(x => x.Amount);
            Property(x => x.Type);
            // Inverse means the bag never writes OperationId; each payment's own Operation
            // reference does. Cascade.All saves, updates and deletes the payments along with their
            // operation.
            Bag(x => x.Payments, m => { m.Key(k => k.Column("OperationId")); m.Inverse(true); m.Cascade(Cascade.All); }, r => r.OneToMany());
        }
    }

    public class OperationPaymentMapping : AbstractEntityMapping<OperationPayment>
    {
        public OperationPaymentMapping()
        {
            // A payment left without an Operation fails when flushed.
            ManyToOne(x => x.Operation, m => { m.Column("OperationId"); m.NotNullable(true); });
            Property(x => x.Type);
            Property(x => x.Sum);
        }
    }

    public class SyncQueueItemMapping : AbstractEntityMapping<SyncQueueItem>
    {
        public SyncQueueItemMapping()
        {
            // There is no Force here, unlike the counters. The subclasses map through
            // SubclassMapping, so NHibernate adds the Type condition itself when one subclass is
            // queried. A query for SyncQueueItem returns both kinds.
            Discriminator(m => m.Column("Type"));
            Property(x => x.SignedXml);
            Property(x => x.CreationDateTime, m => m.Type<DateTimeOffsetUserType>());
        }
    }

    public class RegisterOperationSyncQueueItemMapping : SubclassMapping<RegisterOperationSyncQueueItem>
    {
        public RegisterOperationSyncQueueItemMapping()
        {
            DiscriminatorValue(typeof(RegisterOperationSyncQueueItem).Name);
            // DocumentNumber is a column of the shared table that close-session items leave out of
            // their inserts.
            Property(x => x.DocumentNumber);
        }
    }

    public class CloseCurrentWorkSessionSyncQueueItemMapping : SubclassMapping<CloseCurrentWorkSessionSyncQueueItem>
    {
        public CloseCurrentWorkSessionSyncQueueItemMapping()
        {
            DiscriminatorValue(typeof(CloseCurrentWorkSessionSyncQueueItem).Name);
        }
    }

    public class ExecutionContextMapping : AbstractEntityMapping<ExecutionContext>
    {
        public ExecutionContextMapping()
        {
            // The member name is stored rather than its number, so reordering ExecutionContextType
            // leaves stored rows intact but renaming a member doesn't.
            Property(x => x.Type, m => m.Type<EnumStringType<ExecutionContextType>>());
            Property(x => x.Data);
            Property(x => x.SignedRequest);
            Property(x => x.Request);
            Property(x => x.Response);
        }
    }

    public class KKMInfoMapping : AbstractEntityMapping<KKMInfo>
    {
        public KKMInfoMapping()
        {
            Property(x => x.ClientAreaContext);
            Property(x => x.CashDeskCode);
            Property(x => x.TaxPayer);
            Property(x => x.SerialNumber);
            Property(x => x.SerialNumberType);
            Property(x => x.RNM);
            Property(x => x.BIN);
            Property(x => x.Mode, m => m.Type<EnumStringType<Mode>>());
            Property(x => x.ModeChangedDateTime, m => m.Type<DateTimeOffsetUserType>());
            Property(x => x.IsInitialized);
            Property(x => x.AllowedOfflinePeriod);
            Property(x => x.OFDUrl);
            Property(x => x.HardwareFootprint);
            Property(x => x.Address);
            Property(x => x.ShortAddress);
            Property(x => x.OFDType);
        }
    }

    public class WorkSessionMapping : AbstractEntityMapping<WorkSession>
    {
        public WorkSessionMapping()
        {
            Property(x => x.Number);
            Property(x => x.OpeningDateTime, m => m.Type<DateTimeOffsetUserType>());
            Property(x => x.ClosureDateTime, m => m.Type<DateTimeOffsetUserType>());
            Property(x => x.FirstDocumentNumber);
        }
    }
}
