// Plain callback with no arguments (pool, landing and track assembly hooks).
public delegate void SimpleDelegate();
