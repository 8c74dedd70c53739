/*
 * Routes rolling requests to one concrete processor chosen per context. The constructor builds one
 * instance of each concrete IMEPCurveRollingProcessor type found in the executing assembly,
 * leaving out its own type. CanDoRolling, DoRolling and Select then all ask GetProcessor for the
 * first instance that accepts the context. Select also passes that instance's SelectionChanged
 * counts on as this object's own event.
 */
using System;
using System.Linq;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Processors
{
    /// <summary>
    /// 管线卷边处理操作
    /// </summary>
    internal class MEPCurveRollingProcessor : IMEPCurveRollingProcessor
    {
        public MEPCurveRollingProcessor()
        {
            // Leaving out its own type stops the constructor from creating another dispatcher,
            // which would run this constructor again without end; Activator.CreateInstance needs a
            // public parameterless constructor on each type it is given.
            this.Processors = System.Reflection.Assembly.GetExecutingAssembly().GetConcreteSubTypesOf(typeof(IMEPCurveRollingProcessor)).Where(type => type != this.GetType()).Select(type => Activator.CreateInstance(type)).Cast<IMEPCurveRollingProcessor>().Where(processor => processor != null).ToArray();
        }

        /// <summary>
        /// 支持卷边处理操作
        /// </summary>
        private IMEPCurveRollingProcessor[] Processors { get; }

        /// <summary>
        /// 判断是否可以处理卷边操作
        /// </summary>
        /// <param name="context">数据上下文</param>
        /// <returns>判断是否可以处理卷边操作</returns>
        public virtual bool CanDoRolling(MEPCurveRollingContext context)
        {
            return this.GetProcessor(context) != null;
        }

        /// <summary>
        /// 执行卷边操作
        /// </summary>
        /// <param name="context">数据上下文</param>
        public void DoRolling(MEPCurveRollingContext context)
        {
            // Expects CanDoRolling to be true for the context, since otherwise GetProcessor
            // returns null.
            this.GetProcessor(context).DoRolling(context);
        }

        /// <summary>
        /// 执行选择
        /// </summary>
        /// <param name="context">数据上下文</param>
        public void Select(MEPCurveRollingContext context)
        {
            var processor = this.GetProcessor(context);
            // The handler is attached only around the inner Select, so counts raised during that
            // call reach this object's subscribers and counts raised after it do not.
            processor.SelectionChanged += this.Processor_SelectionChanged;
            processor.Select(context);
            processor.SelectionChanged -= this.Processor_SelectionChanged;
        }

        private void Processor_SelectionChanged(object sender, int e)
        {
            this.OnSelectionChanged(e);
        }

        /// <summary>
        /// 选择完成后改变选择数时引发
        /// </summary>
        public event EventHandler<int> SelectionChanged;

        /// <summary>
        /// 获取对应卷边处理器
        /// </summary>
        /// <param name="context">数据上下文</param>
        /// <returns>返回对应处理器</returns>
        private IMEPCurveRollingProcessor GetProcessor(MEPCurveRollingContext context)
        {
            // When several processors accept the context, the one earliest in Processors wins; if
            // none accepts it, the result is null.
            return this.Processors.FirstOrDefault(processor => processor.CanDoRolling(context));
        }

        private void OnSelectionChanged(int selectionCount)
        {
            this.SelectionChanged?.Invoke(this, selectionCount);
        }
    }
}
