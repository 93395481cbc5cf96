/*
 * Turns a plain value into the matching typed Property. A caller passes the value to
 * visit(Object), which uses reflection to run the visit overload for the value's runtime type, and
 * then reads the built Property from getResult. Each overload stores its Property in m_result, so
 * a visitor holds only the outcome of its last visit. PropertySet.NewProperty gets a fresh visitor
 * from the factory for every Set call and assigns the name itself afterwards, because the
 * factory's visitors start with an empty name.
 */
using System;
using System.Reflection;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// This class converts an object to a Property.
    /// </summary>
    class DefaultPropertyValueVisitor : IPropertyValueVisitor<Property>
    {

        #region Constructor

        /// <summary>
        /// Leaves m_propertyName as the empty string, which is the form the factory hands out.
        /// </summary>
        public DefaultPropertyValueVisitor() { }

        /// <summary>
        /// Every Property this visitor builds afterwards carries this name.
        /// </summary>
        public DefaultPropertyValueVisitor(string m_propertyName)
        {
            this.m_propertyName = m_propertyName;
        }

        #endregion



        #region Public Methods

        //passing an object, it will automatically find the correct method to dispatch to
        public void visit(Object paramToVisit)
        {
            // Picks the overload that matches the runtime type or a type it widens to (UInt64
            // gets a floating-point one); a type with no such overload, such as a Single array,
            // is rejected with an ArgumentException.
            MethodInfo methodInfo = GetType().GetMethod(VISIT_METHOD_NAME, new Type[] { paramToVisit.GetType() });
            // Rejects a lookup that resolves to this Object overload, since invoking it would call
            // itself again without end. A null argument never reaches this check, because
            // paramToVisit.GetType() throws NullReferenceException first.
            if (methodInfo == null || methodInfo.GetParameters()[0].ParameterType == typeof(Object))
                throw new ArgumentException("No visit overload for type " + paramToVisit.GetType(), "paramToVisit");
            // Any exception thrown inside the chosen overload reaches the caller wrapped in a
            // TargetInvocationException by MethodInfo.Invoke.
            methodInfo.Invoke(this, new object[] { paramToVisit });
        }


        //when encountering a param of type DateTime, invoke
        public void visit(DateTime propertyValue)
        {
            m_result = new DateProperty(m_propertyName, propertyValue);
        }

        //when encountering a param of array type DateTime, invoke
        public void visit(DateTime[] propertyValue)
        {
            // Copies into a nullable array because DateArrayProperty takes DateTime? values; an
            // empty input yields an empty property.
            DateTime?[] dateList = new DateTime?[propertyValue.Length];
            for (int i = 0; i < propertyValue.Length; i++)
                dateList[i] = propertyValue[i];
            m_result = new DateArrayProperty(m_propertyName, dateList);

        }


        public void visit(String propertyValue)
        {
            m_result = new StringProperty(m_propertyName, propertyValue);
        }

        /// <summary>
        /// NumberProperty's Item setter normalises the stored type, so an Int16 stays Int16, Byte
        /// and SByte become Int32, UInt16 and UInt32 become Int64, and Decimal becomes Single.
        /// </summary>
        public void visit(Int16 propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(UInt16 propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(Decimal propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(Int32 propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(UInt32 propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(Int64 propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(Single propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(Byte propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(SByte propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }

        public void visit(Double propertyValue)
        {
            m_result = new NumberProperty(m_propertyName, propertyValue);
        }


        public void visit(ObjectId propertyValue)
        {
            m_result = new ObjectIdProperty(m_propertyName, propertyValue);
        }

        public void visit(String[] propertyValue)
        {
            m_result = new StringArrayProperty(m_propertyName, propertyValue);
        }

        /// <summary>
        /// Value-type arrays are not Object[], so the constructor's params parameter receives this
        /// array as its single element and then flattens it, converting each element; a Decimal
        /// array {1.5m, 2m} ends up as two Single values, 1.5 and 2.
        /// </summary>
        public void visit(Decimal[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        /// <summary>
        /// After the array is flattened, each UInt64 element is stored as Int64.
        /// </summary>
        public void visit(UInt64[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(UInt16[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(UInt32[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(SByte[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(Byte[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(Int16[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(Int32[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(Int64[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }


        public void visit(bool[] propertyValue)
        {
            // Copies each bool into a nullable array for BooleanArrayProperty, in the same way as
            // the DateTime array overload.
            Nullable<bool>[] boolList = new Nullable<bool>[propertyValue.Length];
            for (int i = 0; i < propertyValue.Length; i++)
                boolList[i] = propertyValue[i];
            m_result = new BooleanArrayProperty(m_propertyName, boolList);

        }


        public void visit(ObjectId[] propertyValue)
        {
            m_result = new ObjectIdArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(bool propertyValue)
        {
            m_result = new BooleanProperty(m_propertyName, propertyValue);
        }

        public void visit(Double[] propertyValue)
        {
            m_result = new NumberArrayProperty(m_propertyName, propertyValue);
        }

        public void visit(RichText propertyValue)
        {
            m_result = new RichTextProperty(m_propertyName, propertyValue);
        }


        /// <summary>
        /// Returns the Property from the most recent visit, or null if no overload has run on this
        /// visitor.
        /// </summary>
        public Property getResult()
        {
            return m_result;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Each successful visit replaces this value, and nothing resets it.
        /// </summary>
        private Property m_result;
        private string m_propertyName = "";
        #endregion

        #region Public Static Methods

        /// <summary>
        /// visit(Object) looks up overloads by this name, so renaming the overloads breaks the
        /// reflection dispatch.
        /// </summary>
        public static readonly String VISIT_METHOD_NAME = "visit";

        #endregion

    }
}
