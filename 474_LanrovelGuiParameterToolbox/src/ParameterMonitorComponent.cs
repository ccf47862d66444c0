using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Feeds the registered clients of a form with the values of their parameters on one device:
	/// Initialize binds the clients to the device's parameters, Start subscribes them at the
	/// parameter manager and Stop ends the subscription.
	/// </summary>
	public class ParameterMonitorComponent : Component, IParameterMonitor, IParameterSubscriber
	{
		private readonly List<IParameterMonitorClient> clients = new List<IParameterMonitorClient>();
		private readonly Dictionary<IParameterMonitorClient, IParameter> parameters = new Dictionary<IParameterMonitorClient, IParameter>();
		private IDevice device;
		private bool started;

		public ParameterMonitorComponent()
		{
		}

		public ParameterMonitorComponent(IContainer container)
		{
			container?.Add(this);
		}

		public event EventHandler<ParameterResultEventArgs> ParameterNotified;

		/// <summary>The device whose parameters the clients show, as given to Initialize.</summary>
		public IDevice Device
		{
			get { return this.device; }
		}

		private static IParameterManager ParameterManager => SystemManager.GetService<IParameterManager>();

		/// <summary>Binds the registered clients to the parameters of the device.</summary>
		public void Initialize(IDevice device)
		{
			this.device = device;
			this.ReInitialize();
		}

		public void Register(IParameterMonitorClient parameterMonitorClient)
		{
			if (parameterMonitorClient != null && !this.clients.Contains(parameterMonitorClient))
			{
				this.clients.Add(parameterMonitorClient);
				if (this.device != null)
				{
					this.Bind(parameterMonitorClient);
				}
			}
		}

		public void Unregister(IParameterMonitorClient parameterMonitorClient)
		{
			IParameter parameter;
			if (this.parameters.TryGetValue(parameterMonitorClient, out parameter))
			{
				parameterMonitorClient.Release(parameter);
				this.parameters.Remove(parameterMonitorClient);
			}

			this.clients.Remove(parameterMonitorClient);
		}

		/// <summary>Reads the parameter again and hands the result to its clients.</summary>
		public void Refresh(IParameter parameter)
		{
			this.Notify(ParameterManager.Read(parameter));
		}

		public void ReInitialize()
		{
			foreach (var pair in this.parameters.ToList())
			{
				pair.Key.Release(pair.Value);
			}

			this.parameters.Clear();
			foreach (var client in this.clients.ToList())
			{
				this.Bind(client);
			}

			if (this.started)
			{
				this.Start();
			}
		}

		/// <summary>Subscribes the bound parameters, so their values reach the clients.</summary>
		public void Start()
		{
			if (this.parameters.Count > 0)
			{
				ParameterManager.Subscribe(this, this.parameters.Values.Distinct());
			}

			this.started = true;
		}

		public void Stop()
		{
			if (this.started)
			{
				ParameterManager?.Unsubscribe(this);
				this.started = false;
			}
		}

		/// <summary>A result of the parameter manager goes to every client of its parameter.</summary>
		public void Notify(IParameterResult parameterResult)
		{
			if (parameterResult == null)
			{
				return;
			}

			foreach (var pair in this.parameters.Where(pair => pair.Value == parameterResult.Parameter).ToList())
			{
				pair.Key.Notify(parameterResult);
			}

			this.ParameterNotified?.Invoke(this, new ParameterResultEventArgs(parameterResult));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.Stop();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Parses a parameter id as the forms write it: "C3:1", "0x5030:010", or "I5030:10" / "I0x6041"
		/// (hex index after "I", decimal sub index); a sub index or sub code left out is the default one.
		/// </summary>
		public static ParameterId ParseParameterId(string parameterId, int defaultSubIndex)
		{
			ParameterId id = ParameterId.FromIdString(parameterId);
			if (id != null || parameterId == null)
			{
				return id;
			}

			var match = System.Text.RegularExpressions.Regex.Match(parameterId, @"^I(?:0x)?([0-9a-fA-F]+)(?::(\d+))?$");
			if (match.Success)
			{
				return new IndexId(Convert.ToInt32(match.Groups[1].Value, 16), match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : defaultSubIndex);
			}

			return ParameterId.FromIdString(parameterId + ":" + defaultSubIndex);
		}

		private void Bind(IParameterMonitorClient client)
		{
			// A code without sub code ("C3", as the IPC diagnosis page names them) is sub code 0, and
			// so is an index the device pages write without sub index ("I6075").
			ParameterId id = ParseParameterId(client.ParameterId, 0);
			IParameter parameter = id == null ? null : ParameterManager.GetParameter(this.device, id);
			if (parameter == null)
			{
				client.NotifyParameterNotFound();
				return;
			}

			this.parameters[client] = parameter;
			client.Initialize(parameter);
		}
	}
}
