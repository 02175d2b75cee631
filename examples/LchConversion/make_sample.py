# Writes the tiny sample input of the LchConversion example into sample/sample1:
# a 5 x 3 image, regions RegionA (x 0-1) and RegionB (x 2-4), D65/10 weights, per-pixel XYZ.
import math, os, re, struct, zlib
here = os.path.dirname(os.path.abspath(__file__))
out = os.path.join(here, 'sample', 'sample1')
src = open(os.path.join(here, '..', '..', 'ColorReaderSDK', 'src', 'IlluminantManager.cs')).read()
def table(name):
    return [float(v) for v in re.findall(r'[\d.]+', re.search(name + r' = \{(.*?)\};', src, re.S).group(1))]
spd, obs = table('D65'), table('Observer10')
k = 100 / sum(spd[i] * obs[3 * i + 1] for i in range(43))
w = [[k * spd[i] * obs[3 * i + c] for c in range(3)] for i in range(43)]
white = [sum(r[c] for r in w) for c in range(3)]
W, H = 5, 3
with open(os.path.join(out, 'sampleXYZ.txt'), 'w') as f:
    f.write('65\n1,1\n%.4f,%.4f,%.4f\n' % tuple(white))
    for r in w: f.write('%.6f,%.6f,%.6f\n' % tuple(r))
    f.write('%d,%d\n' % (W, H))
def curve(peak): return [20 + 40 * math.exp(-((400 + 10 * i - peak) / 40.0) ** 2) for i in range(31)]
with open(os.path.join(out, 'regions.csv'), 'w') as f:
    f.write('Name,Flag,v1,v2,v3,t1,t2\n')
    f.write('RegionA,1,' + ','.join('%.3f' % v for v in curve(460)) + ',0,0\n')
    f.write('RegionB,1,' + ','.join('%.3f' % v for v in curve(620)) + ',0,0\n')
def mat(name, values, compress):
    # MAT level 5, little-endian, class single, H rows x W columns, column-major
    def el(t, data):
        pad = (8 - len(data) % 8) % 8
        return struct.pack('<II', t, len(data)) + data + b'\0' * pad
    body = el(6, struct.pack('<II', 7, 0)) + el(5, struct.pack('<ii', H, W)) + el(1, name.encode()) \
        + el(7, b''.join(struct.pack('<f', values[y][x]) for x in range(W) for y in range(H)))
    m = struct.pack('<II', 14, len(body)) + body
    if compress:
        z = zlib.compress(m)
        m = struct.pack('<II', 15, len(z)) + z
    header = b'MATLAB 5.0 MAT-file, sample'.ljust(116, b' ') + b'\0' * 8 + struct.pack('<H', 0x0100) + b'IM'
    return header + m
for i, c in enumerate('XYZ'):
    vals = [[white[i] * (0.2 + 0.1 * x + 0.05 * y) for x in range(W)] for y in range(H)]
    open(os.path.join(out, 'sampleXYZ_%s.mat' % c), 'wb').write(mat('sampleXYZ_' + c, vals, c != 'X'))
def png(path, inside):
    rows = b''.join(b'\0' + b''.join(bytes([0, 0, 0, 255]) if inside(x) else bytes([255, 255, 255, 255]) for x in range(W)) for y in range(H))
    def chunk(t, d): return struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d))
    open(path, 'wb').write(b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', W, H, 8, 6, 0, 0, 0))
                           + chunk(b'IDAT', zlib.compress(rows)) + chunk(b'IEND', b''))
png(os.path.join(out, 'RegionA.png'), lambda x: x < 2)
png(os.path.join(out, 'RegionB.png'), lambda x: x >= 2)
