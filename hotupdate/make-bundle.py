#!/usr/bin/env python3
"""Builds the hot update folder the game downloads: OUT/MergeShip/Android/config (a bundle: one JSON object
{"ConfigClassName": {fields}, ...} of every config in Data/) and OUT/MergeShip/Android/version.txt.

    python3 hotupdate/make-bundle.py OUT [Class.field.index...=JSON_VALUE ...] [--version TEXT]

e.g. `python3 hotupdate/make-bundle.py hotupdate/www ShopConfig.GoodsInfos.0.price=55` makes the Raft cost 55.
The version defaults to a hash of the bundle, so any change gives a new version and the game downloads it again."""
import hashlib
import json
import os
import sys

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "Data")
SCENE_ONLY = {"DialogTypeInfo"}  # scene data, not one of the game's configs


def main(args):
    if not args or args[0].startswith("-"):
        sys.exit(__doc__)
    out, changes, version = args[0], [], None
    rest = iter(args[1:])
    for arg in rest:
        if arg == "--version":
            version = next(rest)
        else:
            changes.append(arg)

    bundle = {}
    for file in sorted(os.listdir(DATA)):
        name, ext = os.path.splitext(file)
        if ext == ".json" and name not in SCENE_ONLY:
            with open(os.path.join(DATA, file), encoding="utf-8") as f:
                bundle[name] = json.load(f)

    for change in changes:
        path, value = change.split("=", 1)
        keys = path.split(".")
        node = bundle
        for key in keys[:-1]:
            node = node[int(key)] if isinstance(node, list) else node[key]
        last = int(keys[-1]) if isinstance(node, list) else keys[-1]
        try:
            node[last] = json.loads(value)
        except ValueError:
            node[last] = value  # a bare string

    data = json.dumps(bundle, ensure_ascii=False).encode("utf-8")
    folder = os.path.join(out, "MergeShip", "Android")
    os.makedirs(folder, exist_ok=True)
    with open(os.path.join(folder, "config"), "wb") as f:
        f.write(data)
    with open(os.path.join(folder, "version.txt"), "w", encoding="utf-8") as f:
        f.write(version or hashlib.sha1(data).hexdigest()[:12])
    print("wrote", folder)


if __name__ == "__main__":
    main(sys.argv[1:])
