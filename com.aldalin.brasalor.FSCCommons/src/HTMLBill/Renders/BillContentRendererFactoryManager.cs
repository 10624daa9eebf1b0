/*
 * Registry mapping each row class to the renderer that draws it. Lookup is by the row's exact
 * runtime type, so a subclass needs its own registration. Each type can be registered once, and an
 * unregistered type yields null.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders {
    public class BillContentRendererFactoryManager {
        private readonly Dictionary<Type, IBillContentRowRenderer> map;

        public BillContentRendererFactoryManager() {
            map = new Dictionary<Type, IBillContentRowRenderer>();
        }

        public void Add<TRowType>(IBillContentRowRenderer renderer) {
            Add( typeof(TRowType), renderer );
        }

        public void Add(Type abstractBillContentRowType, IBillContentRowRenderer renderer) {
            if (map.ContainsKey( abstractBillContentRowType )) {
                // Re-registering throws instead of replacing, so a registration is fixed once
                // added.
                throw new ArgumentException(
                    "Тип для AbstractBillContentRow '{0}' УЖЕ зарегистрирован ('{1}')".FillWith( abstractBillContentRowType.Name, map[ abstractBillContentRowType ] ) );
            }

            map.Add( abstractBillContentRowType, renderer );
        }

        public IBillContentRowRenderer GetRenderer(AbstractBillContentRow abstractBillContentRow) {
            // GetType gives the concrete class, for example StringRow rather than
            // AbstractBillContentTextRow.
            Type rowType = abstractBillContentRow.GetType();
            return !map.ContainsKey( rowType ) ? null : map[ rowType ];
        }
    }
}
