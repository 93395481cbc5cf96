/*
 * Holds one row of a search condition for a WPF view as bindable properties: a data type filter, a
 * property, an operation and one or two values. Choices cascade. Picking a data type refilters the
 * searchable properties and selects the first one. Picking a property rebuilds the operation list
 * and selects its default. Picking an operation recomputes which value inputs apply. Each read of
 * ConditionPackage builds a new package from the current choices.
 */
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Select
{
	sealed class ConditionItem : BindableBase
	{
		public ConditionItem(IDfTypeInfo info, dynamic data)
		{
			// Only searchable properties are kept, sorted by label, and every data type filter
			// draws from this array.
			fProperties = info.Properties.Where(p => p.IsSearchable).OrderBy(p => p.Label).ToArray();

			Nls = data.Nls;
			DataTypes = data.DataTypes;

			Properties = new ObservableCollection<IDfProperty>(fProperties);
			Operations = new ObservableCollection<NamedValue>();

			// The operation lists are stored before any selection is made. Setting
			// SelectedDataType below cascades into _OnPropertySelected, which reads them.
			fOperations = data.Operations;
			fDateOperations = data.DateOperations;
			fBooleanOperations = data.BooleanOperations;
			fNumberOperations = data.NumberOperations;

			// DataTypes must yield at least one NamedValue, or First throws. The property picked
			// by the data type filter is then replaced by object_name, or by null when no
			// searchable property has that name.
			SelectedDataType = (DataTypes as IEnumerable<NamedValue>).First();
			SelectedProperty = fProperties.FirstOrDefault(p => p.Name == "object_name");
		}

		public ConditionPackage ConditionPackage
		{
			get
			{
				// And is true only for logic index 0. Condition is null when no operation is
				// selected.
				return new ConditionPackage
				{
					And = fSelectedLogicIndex == 0,
					Property = fSelectedProperty,
					Condition = fSelectedOperation?.Value,
					Value = Value,
					Value2 = Value2
				};
			}
		}

		public dynamic Nls { get; private set; }

		public bool IsFixed { get; set; }

		public int SelectedLogicIndex
		{
			get { return fSelectedLogicIndex; }
			set
			{
				if (SetProperty(ref fSelectedLogicIndex, value))
					OnPropertyChanged(() => SelectedLogicIndex);
			}
		}

		public dynamic DataTypes { get; private set; }

		public NamedValue SelectedDataType
		{
			get { return fSelectedBaseType; }
			set
			{
				if (SetProperty(ref fSelectedBaseType, value))
				{
					_OnDataTypeSelected();
					OnPropertyChanged(() => SelectedDataType);
				}
			}
		}

		public ObservableCollection<IDfProperty> Properties { get; private set; }

		public IDfProperty SelectedProperty
		{
			get { return fSelectedProperty; }
			set
			{
				if (SetProperty(ref fSelectedProperty, value))
				{
					_OnPropertySelected();
					OnPropertyChanged(() => SelectedProperty);
					OnPropertyChanged(() => ValueMap);
				}
			}
		}

		public ObservableCollection<NamedValue> Operations { get; private set; }

		public NamedValue SelectedOperation
		{
			get { return fSelectedOperation; }
			set
			{
				// Compared directly rather than through SetProperty, so the outgoing operation can
				// be kept in fPreviousOperation for _ShouldResetValue.
				if (fSelectedOperation != value)
				{
					fPreviousOperation = fSelectedOperation;
					fSelectedOperation = value;

					_OnOperationSelected();
					OnPropertyChanged(() => SelectedOperation);
				}
			}
		}

		public IEnumerable<NamedValue> ValueMap
		{
			get { return fSelectedProperty?.ValueMap; }
		}

		public bool IsValueVisible { get; private set; }

		public bool IsDate { get; private set; }

		public bool IsRange { get; private set; }

		public bool IsValueArray { get; private set; }

		public string Value
		{
			get { return fValue; }
			set
			{
				if (SetProperty(ref fValue, value))
					OnPropertyChanged(() => Value);
			}
		}

		public string Value2
		{
			get { return fValue2; }
			set
			{
				if (SetProperty(ref fValue2, value))
					OnPropertyChanged(() => Value2);
			}
		}

		private void _OnDataTypeSelected()
		{
			if (fSelectedBaseType == null)
				return;

			IEnumerable<IDfProperty> items = fProperties;

			// A data type value not matched below leaves the full searchable list in place.
			switch (fSelectedBaseType.Value)
			{
				case "STRING":
					items = fProperties.Where(p => DfDataType.BaseType(p.DataType) == "STRING").ToArray();
					break;
				case "DATE":
					items = fProperties.Where(p => p.DataType == "DATE").ToArray();
					break;
				case "BOOLEAN":
					items = fProperties.Where(p => p.DataType == "BOOLEAN").ToArray();
					break;
				case "NUMBER":
					items = fProperties.Where(p => DfDataType.BaseType(p.DataType) == "NUMBER").ToArray();
					break;
			}

			Properties?.ReplaceRange(items);
			// Assigning SelectedProperty runs the property cascade, which rebuilds Operations and
			// clears the values.
			SelectedProperty = Properties.FirstOrDefault();
		}

		private void _OnPropertySelected()
		{
			// Values are cleared even when the selection becomes null.
			_ResetValue();

			if (fSelectedProperty == null)
				return;

			string dataType = fSelectedProperty.DataType;

			// Boolean properties get only the boolean operations. The first one is chosen without
			// consulting the property's default condition.
			if (dataType == "BOOLEAN")
			{
				Operations?.ReplaceRange(fBooleanOperations);
				_SelectOperation(Operations?.First());

				return;
			}

			// General operations are kept only where the property's FindOperation accepts them.
			// The default is the one matching DefaultCondition, if any.
			NamedValue[] items = fOperations.Where(op => fSelectedProperty.FindOperation(op.Value)).ToArray();
			NamedValue defaultOption = items.FirstOrDefault(op => op.Value == fSelectedProperty.DefaultCondition);

			// Date properties list the date operations ahead of the general ones, and numeric
			// properties list the number operations after them. So when no default matches, the
			// first entry depends on the type.
			if (dataType == "DATE")
			{
				Operations?.ReplaceRange(fDateOperations);
				Operations?.AddRange(items);
			}
			else if (dataType == "INTEGER" || dataType == "LONG" || dataType == "DOUBLE")
			{
				Operations?.ReplaceRange(items);
				Operations?.AddRange(fNumberOperations);
			}
			else
			{
				Operations?.ReplaceRange(items);
			}
	
			_SelectOperation(defaultOption ?? Operations?.FirstOrDefault());
		}

		private void _SelectOperation(NamedValue operation)
		{
			// The same operation as before still recomputes the value fields for the new property.
			if (operation == fSelectedOperation)
				_OnOperationSelected();
			else
				SelectedOperation = operation;
		}

		private void _OnOperationSelected()
		{
			_ResetValueState();
			_UpdateValueState();
			_RefreshValueState();
		}

		private void _ResetValueState()
		{
			// Values survive an operation change only when DfCondition.ToBase maps the previous
			// and current operations to the same result.
			if (_ShouldResetValue)
				_ResetValue();

			IsValueVisible = false;
			IsDate = false;
			IsRange = false;
			IsValueArray = false;
		}

		private void _ResetValue()
		{
			Value = string.Empty;
			Value2 = string.Empty;
		}

		private void _UpdateValueState()
		{
			if (fSelectedProperty == null || fSelectedOperation == null)
				return;

			string condition = fSelectedOperation.Value;

			IsValueVisible = DfCondition.HasOperand(condition);
			IsDate = fSelectedProperty.DataType == "DATE";
			IsRange = condition == "BETWEEN";
			// Example: a non-array property with a non-empty ValueMap and the operation "=" gives
			// true. Switching to IN, NOT_IN or BETWEEN gives false.
			IsValueArray = !IsRange && condition != "IN" && condition != "NOT_IN" && !fSelectedProperty.ValueMap.IsEmpty() && !fSelectedProperty.IsArray;
		}

		private void _RefreshValueState()
		{
			OnPropertyChanged(() => IsValueVisible);
			OnPropertyChanged(() => IsDate);
			OnPropertyChanged(() => IsRange);
			OnPropertyChanged(() => IsValueArray);
		}

		private bool _ShouldResetValue
		{
			get
			{
				string previous = DfCondition.ToBase(fPreviousOperation?.Value);
				string current = DfCondition.ToBase(fSelectedOperation?.Value);

				return previous != current;
			}
		}

		int fSelectedLogicIndex;
		NamedValue fSelectedBaseType;
		IEnumerable<IDfProperty> fProperties;
		IDfProperty fSelectedProperty;
		IEnumerable<NamedValue> fOperations;
		IEnumerable<NamedValue> fDateOperations;
		IEnumerable<NamedValue> fBooleanOperations;
		IEnumerable<NamedValue> fNumberOperations;
		NamedValue fSelectedOperation;
		NamedValue fPreviousOperation;
		string fValue;
		string fValue2;
	}
}
