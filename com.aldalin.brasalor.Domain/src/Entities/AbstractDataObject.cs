/*
 * Root entity base that gives every data object an integer Id; it is marked Serializable.
 */
using com.aldalin.brasalor.Commons.Interfaces;
using System;

namespace com.aldalin.brasalor.Domain.Entities
{
    [Serializable]
    public class AbstractDataObject : IQueryableObject
    {
        public virtual int Id { get; set; }
    }
}
