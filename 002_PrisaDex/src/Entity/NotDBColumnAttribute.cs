/*
 * A member-less marker attribute that can be applied to properties only.
 */
using System;

namespace PrisaDex.Entity
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NotDBColumnAttribute : Attribute
    {
    }
}
