namespace Security { }
