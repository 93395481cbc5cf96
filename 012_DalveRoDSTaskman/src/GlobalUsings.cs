// DS code means 022's INls and IConnectable (DalveRo.DS.Common), not the Kit's of the same name.
global using INls = DalveRo.DS.Common.INls;
global using IConnectable = DalveRo.DS.Common.IConnectable;
