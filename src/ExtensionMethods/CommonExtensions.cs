namespace Foundation.ExtensionMethods
{
    using Foundation.MarkupExtensions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Threading;

    public static class CommonExtensions
    {
        /// <summary>
        /// Wraps the action in a ThreadStart so it matches the Dispatcher.BeginInvoke(Delegate,
        /// params object[]) overload available on .NET 4.0; it runs at the dispatcher's default
        /// priority.
        /// </summary>
        public static void BeginInvoke(this Dispatcher dispatcher, Action action)
        {
            dispatcher.BeginInvoke(new ThreadStart(() => action()));
        }
        /// <summary>
        /// The parameter is captured by the closure, so the value passed here is the one the action
        /// receives later, even if the caller's variable changes.
        /// </summary>
        public static void BeginInvoke(this Dispatcher dispatcher, Action<object> action, object parameter)
        {
            dispatcher.BeginInvoke(new ThreadStart(() => action(parameter)));
        }


        /// <summary>
        /// Shallow copy: only public writable instance properties are copied and the values are
        /// assigned, not cloned. TItem needs a public parameterless constructor, otherwise
        /// Activator throws.
        /// </summary>
        public static TItem Clone<TItem>(this TItem source)
        {
            if (source == null)
                return source;

            // Properties are read from TItem, the type the clone is created as, so when TItem is
            // a base type, properties that exist only on the derived type are skipped.
            var type = typeof(TItem);
            var clone = Activator.CreateInstance<TItem>();

            type
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanWrite)
                .ForEach(p =>
                             {
                                 var value = GetValue(p, source);
                                 // Null values are skipped, so the clone keeps whatever its
                                 // constructor set for that property instead of null.
                                 if (value == null)
                                     return;
                                 p.SetValue(clone, value, BindingFlags.Public, null, null, null);
                             });

            return clone;
        }

        /// <summary>
        /// Получение DependencyObject, который задает PlacementTarget для дочерних пунктов
        /// Получить MenuItem, открытый является непосредственно частью меню или частью ContextMenu, 
        /// если последнее, то нам нужно получить PlacementTarget этого ContextMenu, так как дочерние контейнеры будут
        /// использовать именно его для своей PlacementTarget (при открытии, например, дополнительных меню по панам)
        /// </summary>
        /// <param name="menuItem"></param>
        /// <returns></returns>
        public static DependencyObject GetRootMenuPlacement(this MenuItem menuItem)
        {
            // Walks from the item to the outermost ItemsPresenter of the menu. When it belongs to
            // a ContextMenu, the result is that menu's PlacementTarget; otherwise it is a logical
            // ancestor of the menu owner.
            if (menuItem == null)
                return null;
            // получаем контейнер элементов
            var rootContainer = menuItem.GetNearestVisualAncestor<ItemsPresenter>();

            // проверяем, если у данного контейнера возьмем шаблонный владелец, является контейнером,
            // то он является вложенным в родительские если это так, 
            // то ищем родителя до тех пор, пока не получим верхний контейнер
            while (rootContainer.TemplatedParent.GetNearestVisualAncestor<ItemsPresenter>() != null)
            {
                // Each pass climbs one level of nested submenu until the presenter's templated
                // parent has no ItemsPresenter ancestor.
                rootContainer =
                    rootContainer.TemplatedParent.GetNearestVisualAncestor<ItemsPresenter>();
            }

            var parentForRootContainer = rootContainer.TemplatedParent;

            // если это контекстное меню, то получаем целевой контейнер
            var contextMenu = parentForRootContainer as ContextMenu;

            var targetDependency = contextMenu != null ? contextMenu.PlacementTarget : parentForRootContainer.GetNearestLogicalAncestor<DependencyObject>();

            return targetDependency;
        }

        /// <summary>
        /// One-shot call: the timer disposes itself on its first tick, so the method runs once,
        /// after delay milliseconds.
        /// </summary>
        public static System.Timers.Timer DelayCall(this object o, double delay, Action method)
        {
            var timer = new System.Timers.Timer(delay);
            timer.Elapsed += (sender, args) =>
                {
                    timer.Dispose();
                    
                    // Elapsed fires on a thread-pool thread, so the method is marshalled onto the
                    // application dispatcher. Application.Current must exist at that point.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, method);
                };
            timer.Start();
            // The caller can dispose the returned timer before it fires to cancel the call.
            return timer;
        }

        /// <summary>
        /// Рекурсивное обновление Binding по логическому дереву элементов
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateBindingTargetsByLogicalTree(this FrameworkElement item)
        {
            UpdateBindingTargets(item);

            // Children of the logical root are walked through the visual tree, so only the top
            // level follows logical children.
            foreach (var child in item.GetLogicalChildren().OfType<FrameworkElement>())
                UpdateBindingTargetsByVisualTree(child);
        }

        /// <summary>
        /// Рекурсивное обновление Binding по визуальному дереву эелементов
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateBindingTargetsByVisualTree(this FrameworkElement item)
        {
            UpdateBindingTargets(item);

            foreach (var child in item.GetVisualChildren().OfType<FrameworkElement>())
                UpdateBindingTargetsByVisualTree(child);
        }

        /// <summary>
        /// Обновление Binding свойств
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateBindingTargets(this FrameworkElement item)
        {
            //Выбираем все публичные поля статические для типа объекта
            var fields = item.GetType().GetFields(BindingFlags.Instance
                                                  | BindingFlags.Static
                                                  | BindingFlags.Public
                                                  | BindingFlags.FlattenHierarchy);

            //В данном цикле обновляем все Binding свойства для объекта
            foreach (var field in fields)
            {
                if (field.FieldType != typeof(DependencyProperty))
                    continue; //Пропускаем если поле не является свойством зависимости

                // GetValue(null) works because only static DependencyProperty fields reach this
                // point; the instance flag only widens the search.
                var property = (DependencyProperty)field.GetValue(null); //Получаем свойство зависимости
                //Получаем все BindingExpression, все привязки данного свойства

                var binding = item.GetBindingExpression(property);
                // A property has at most one kind of binding expression, so at most one of these
                // three is non-null.
                var multiBinding = BindingOperations.GetMultiBindingExpression(item, property);
                var priorityBinding = BindingOperations.GetPriorityBindingExpression(item, property);


                //Обновляем все привязки входящие в перечисление
                if (binding != null)
                    binding.UpdateTarget();
                if (multiBinding != null)
                    multiBinding.UpdateTarget();
                if (priorityBinding != null)
                    priorityBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// maxLevel limits recursion depth. With the default 0, only direct properties are
        /// compared, because nested objects are reached at level -1 and then count as equal.
        /// Collections other than strings always count as equal.
        /// </summary>
        public static bool EqualsByProperties(this object x, object o, int maxLevel = 0, string[] ignoredProperties = null)
        {
            //Если объекты эквивалентны по стандартному алгоритму или оба объекта равны null, то возвращаем true
            if (Equals(x, o) || (x == null && o == null))
                return true;
            //Если один из объектов null, то возвращаем false
            if (x == null || o == null)
                return false;

            // Boxed value types and strings that failed Equals above are unequal; their properties
            // are never inspected.
            if (x is ValueType && o is ValueType || x is string || o is string)
                return Equals(x, o);

            //Если внутри сравниваемых объектов есть коллекция, то мы рассмативать объекты не будем, 
            //так как неясно что делать с коллекциями и с содержимым
            if (x is IEnumerable || maxLevel < 0)
                return true;

            //Получаем все свойства, принадлежащие сравниваемому объекту
            var properties = x.GetType().GetProperties().ToList();

            //Если переданы не пустые ignoredProperties, то мы игнорируем данные свойства
            if (ignoredProperties != null)
                properties = properties.Where(p => !ignoredProperties.Contains(p.Name)).ToList();

            //Если мы учитываете все свойства, то мы проходим по всем свойствам и сравниваем на эквивалентность
            return properties.All(p =>
                                 GetValue(p, x).EqualsByProperties(
                                     GetValue(p, o), maxLevel - 1, ignoredProperties));
        }

        #region Моя реализация поиска по свойствам
        /// <summary>
        /// Calls the indexer-less overload, so indexed properties are not supported.
        /// </summary>
        public static object GetValue(this PropertyInfo property, object obj, BindingFlags bindingFlags = BindingFlags.Public)
        {
            return property.GetValue(obj, bindingFlags, null, null, null);
        }

        /// <summary>
        /// Dotted path such as "A.B" reads A, then B on A's value. If a step is missing or a value
        /// is null along the way, an exception is thrown.
        /// </summary>
        public static object GetPropertyValue(this object obj, string path)
        {
            foreach (var curProp in path.Split('.'))
            {
                var prop = obj.GetType().GetProperty(curProp);
                obj = GetValue(prop, obj);
            }
            return obj;
        }

        /// <summary>
        /// безопасное освобождение объектов
        /// </summary>
        /// <returns>true - освобожден, false - не освобожден</returns>
        public static bool SafeDispose<T>(this T obj) where T : class, IDisposable
        {
            // Returns false only for null; exceptions from Dispose propagate.
            if (obj == null) return false;
            obj.Dispose();
            return true;
        }
        #endregion

    }
}
