/*
 * Gives each settings page a common lifecycle: Initialize stores the shared Settings and then
 * calls the _InitializeCore hook, Save calls _SaveCore, and Purge calls _PurgeCore before Nullify.
 * The hooks do nothing unless a page overrides them.
 */
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Settings;

namespace DalveRo.SPO.App.View.Settings
{
	internal abstract class SettingsViewModelBase : BindableBase, ISettingsViewModel
	{
		protected Domain.Settings.Settings fSettings;

		#region base overrides

		public abstract string Name { get; }

		#endregion

		#region ISettingsViewModel overrides

		public void Purge()
		{
			_PurgeCore();
			this.Nullify();
		}

		#endregion

		#region public properties

		public dynamic Nls { get; set; }

		#endregion

		#region public methods

		public void Initialize(Domain.Settings.Settings settings)
		{
			// Stored before the hook is called, so overrides can already read fSettings.
			fSettings = settings;
			_InitializeCore();
		}

		public void Save() { _SaveCore(); }

		#endregion

		#region private/virtual methods

		private protected virtual void _InitializeCore()
		{ /* OVERRIDE IF CHILD OBJECT */ }

		private protected virtual void _SaveCore()
		{ /* OVERRIDE IF CHILD OBJECT */ }

		private protected virtual void _PurgeCore()
		{
			/* OVERRIDE IF CHILD OBJECT */
		}

		#endregion
	}
}
