using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Dial.PlugIns.Standard.Offline.ViewModel;

    /// <summary>
    /// Base class for ViewModel. Use to implement PropertyChangedEvents
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Event is raised, when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the changed property</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps it from turning null between the check and the
            // call if the last subscriber unsubscribes on another thread.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <typeparam name="TProperty">The type o the property</typeparam>
        /// <param name="property">Expression selecting the property</param>
        protected virtual void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            // A lambda such as () => Name yields "Name", so no string literal is needed.
            RaisePropertyChanged(GetMemberInfo(property).Name);
        }

        /// <summary>
        /// Gets the MemberInformation out of an property expression
        /// </summary>
        /// <param name="expression">property expression</param>
        /// <returns>MemberInformation</returns>
        private MemberInfo GetMemberInfo(Expression expression)
        {
            var lambda = (LambdaExpression)expression;

            MemberExpression memberExpression;
            // When the property's type differs from TProperty, for example an int selected as
            // object, the body is a Convert node wrapping the member access. Unwrap it.
            if (lambda.Body is UnaryExpression)
            {
                memberExpression = (MemberExpression)((UnaryExpression)lambda.Body).Operand;
            }
            else
            {
                // Any other body shape, such as a method call or a constant, throws
                // InvalidCastException.
                memberExpression = (MemberExpression)lambda.Body;
            }

            return memberExpression.Member;
        }
    }
