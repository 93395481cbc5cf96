/*
 * Offers the AND and OR combiners, each paired with its localized label, for building conditions.
 * Combiners builds a new array on every read, looking both labels up again each time.
 */
using DalveRo.Library.Condition.Operator;
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.SP.Common.Service.Core
{
    sealed class LogicOperatorProvider : ILogicOperatorProvider
    {
        public LogicOperatorProvider(IL10NService l10NService)
        {
            fL10NService = l10NService;
        }

        public IEnumerable<NamedLogicOperator> Combiners
        {
            get
            {
                return new NamedLogicOperator[]
                {
                    new NamedLogicOperator(fL10NService[NlsKey.Logic_And], LogicOperator.AND),
                    new NamedLogicOperator(fL10NService[NlsKey.Logic_Or], LogicOperator.OR),
                };
            }
        }

        public NamedLogicOperator Find(LogicOperator logicOperator)
        {
            // Returns null when the operator is neither AND nor OR.
            return Combiners.FirstOrDefault(s => s.Op == logicOperator);
        }

        private readonly IL10NService fL10NService;
    }
}
