// Stand-in for VelraTro's CAP event bus (VelraTro.CAP): hands each message at once to the matching subscribers in the container.
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace VelraTro.CAP
{
    public interface ICapPublisher
    {
        Task PublishAsync(string name, object content);
    }

    public interface ICapSubscribe
    {
    }

    public class CapSubscribeAttribute(string name) : Attribute
    {
        public bool Matches(string topic) => name.EndsWith('*') ? topic.StartsWith(name.TrimEnd('*')) : topic == name;
    }

    public class CapPublisher(IServiceProvider service) : ICapPublisher
    {
        public async Task PublishAsync(string name, object content)
        {
            foreach (var _subscriber in service.GetServices<ICapSubscribe>())
            {
                foreach (var _method in _subscriber.GetType().GetMethods())
                {
                    if (_method.GetCustomAttribute<CapSubscribeAttribute>()?.Matches(name) == true) await (Task)_method.Invoke(_subscriber, new[] { content });
                }
            }
        }
    }
}
